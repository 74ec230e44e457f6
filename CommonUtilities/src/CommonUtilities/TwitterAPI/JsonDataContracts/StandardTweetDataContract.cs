using System;
using System.Runtime.Serialization;
using CommonUtilities.TwitterAPI;

namespace CommonUtilities.TwitterAPI.JsonDataContracts
{
    /// <summary>
    /// A simple class that acts as a Data Contract for JSON serialization/deserialization
    /// of tweets and their related data.
    /// </summary>
    [DataContract]
    public class StandardTweetDataContract : ITweetProvider
    {
        /// <summary>
        /// Gets/Sets the body text of the tweet.
        /// </summary>
        [DataMember(Name = "text")]
        public string Text { get; set; }

        /// <summary>
        /// Gets/Sets the ID of the tweet.
        /// </summary>
        [DataMember(Name = "id_str")]
        public string ID { get; set; }

        /// <summary>
        /// Gets/Sets the User the posted the tweet.
        /// </summary>
        [DataMember(Name = "user")]
        public StandardUserDataContract User { get; set; }

        /// <summary>
        /// Gets/Sets the ID of a tweet that this tweet was posted in reply to.
        /// Null if the tweet is not a reply.
        /// </summary>
        [DataMember(Name = "in_reply_to_status_id_str")]
        public string InReplyToStatusID { get; set; }

        /// <summary>
        /// Gets/Sets the date and time the tweet was created at.
        /// </summary>
        [DataMember(Name = "created_at")]
        public string CreatedAt { get; set; }

        /// <summary>
        /// Constructs a new StandardTweetDataContract.
        /// </summary>
        protected StandardTweetDataContract()
        {
        }

        /// <summary>
        /// Converts this object to a Twitter API Tweet object.
        /// </summary>
        /// <returns>The corresponding Tweet object.</returns>
        public Tweet GetTweet()
        {
            // Fields are copied one to one; the JSON names are mapped by the DataMember attributes
            // above.
            Tweet tweet = new Tweet();
            tweet.ID = this.ID;
            tweet.InReplyToStatusID = this.InReplyToStatusID;
            tweet.Text = this.Text;
            // A missing "user" field leaves User null and throws NullReferenceException here,
            // which ReadFromJSON wraps as an ArgumentException.
            tweet.User = this.User.GetUser();
            // When "created_at" is absent, CreatedAt keeps its default, which is not marked UTC.
            if (this.CreatedAt != null) {
                // InvariantCulture keeps the English weekday and month abbreviations working on
                // any locale. Only a literal "+0000" offset matches. SpecifyKind is required
                // because ParseExact returns Unspecified, and the Tweet.CreatedAt setter rejects
                // anything that is not UTC.
                tweet.CreatedAt = DateTime.SpecifyKind(DateTime.ParseExact(this.CreatedAt, "ddd MMM dd HH:mm:ss +0000 yyyy", System.Globalization.CultureInfo.InvariantCulture), DateTimeKind.Utc);
            }
            return tweet;
        }
    }
}
