using System.Runtime.Serialization;

namespace CommonUtilities.TwitterAPI.JsonDataContracts
{
    /// <summary>
    /// Data Contract for the JSON description of a Twitter user.
    /// </summary>
    [DataContract]
    public class StandardUserDataContract
    {
        [DataMember(Name = "id_str")]
        public string ID { get; set; }

        [DataMember(Name = "screen_name")]
        public string ScreenName { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "profile_image_url")]
        public string ProfileImageURL { get; set; }

        /// <summary>
        /// Converts this object to a Twitter API User object.
        /// </summary>
        public User GetUser()
        {
            return new User
            {
                ID = this.ID,
                ScreenName = this.ScreenName,
                Name = this.Name,
                ProfileImageURL = this.ProfileImageURL
            };
        }
    }
}
