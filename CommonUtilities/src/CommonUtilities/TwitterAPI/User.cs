using System.Runtime.Serialization;

namespace CommonUtilities.TwitterAPI
{
    /// <summary>
    /// A Twitter user, as the author of a tweet or the result of a user lookup.
    /// </summary>
    [DataContract]
    public class User
    {
        [DataMember]
        public string ID { get; set; }

        [DataMember]
        public string ScreenName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ProfileImageURL { get; set; }

        public override string ToString()
        {
            return "ID: " + this.ID + "\nScreen name: " + this.ScreenName + "\nName: " + this.Name;
        }
    }
}
