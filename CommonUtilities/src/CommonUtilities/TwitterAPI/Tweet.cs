using System;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;
using CommonUtilities.TwitterAPI.JsonDataContracts;
using System.Runtime.Serialization;

namespace CommonUtilities.TwitterAPI
{
    /// <summary>
    /// A class representing the body of a tweet and info related to that tweet.
    /// </summary>
    [DataContract]
    public class Tweet
    {
        /// <summary>
        /// This backing field lets the setter enforce UTC. Its default value is not UTC, so an
        /// unset CreatedAt reports a non-UTC value.
        /// </summary>
        private DateTime createdAt;

        #region Constructors

        /// <summary>
        /// Constructs a new empty Tweet object.
        /// </summary>
        public Tweet()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Instantiates a new <see cref="Tweet"/> object from the supplied JSON-formatted
        /// description.
        /// </summary>
        /// <param name="jsonText">The JSON-formatted description of exactly one Tweet object.</param>
        /// <param name="typeOfTweetContract">The type containing the JSON fields we are interested
        /// in.  This type must implement <see cref="CommonUtilities.TwitterAPI.JsonDataContracts.ITweetProvider"/>.
        /// and it must have a <code>GetTweet()</code> method that gets an instance of <see cref="Tweet"/>.</param>
        /// <returns>An instance of <see cref="Tweet"/> containing the data parsed from the supplied jsonText.</returns>
        public static Tweet ReadFromJSON(string jsonText, Type typeOfTweetContract)
        {
            // This method checks for developer error
            // whereby someone passes in a that type does not provide the tweet info as a Tweet object.
            if (!typeof(ITweetProvider).IsAssignableFrom(typeOfTweetContract))
            {
                // Checked before parsing so a wrong type fails with this explicit message. Without
                // it, the error would be an InvalidCastException wrapped by the catch below.
                throw new ArgumentException("Type " + typeOfTweetContract.FullName + " must subclass " + typeof(ITweetProvider).FullName);
            }

            // A null jsonText throws ArgumentNullException here, outside the try, so it is not
            // wrapped.
            using (MemoryStream source = new MemoryStream(Encoding.Unicode.GetBytes(jsonText)))
            {
                try
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeOfTweetContract);
                    ITweetProvider dataContract = (ITweetProvider)serializer.ReadObject(source);
                    Tweet tweet = dataContract.GetTweet();
                    // Unescaping runs on the converted Tweet, so every contract type gets the same
                    // treatment.
                    Util.UnescapeTwitterAPICharacters(tweet);
                    return tweet;
                }
                catch (Exception err)
                {
                    // Every parse or conversion failure surfaces as ArgumentException. Examples
                    // are bad JSON, a missing user, or a created_at in another format. The message
                    // carries the whole JSON text, and the cause is kept as the inner exception.
                    throw new ArgumentException("Could not build the Tweet from its JSON description: \"" + jsonText + "\"", err);
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the ID of the tweet.
        /// </summary>
        [DataMember]
        public string ID { get; set; }

        /// <summary>
        /// Gets the ID of a tweet that this tweet was posted in reply to.
        /// Null if the tweet is not a reply.
        /// </summary>
        [DataMember]
        public string InReplyToStatusID { get; set; }

        /// <summary>
        /// Gets the body text of the tweet.
        /// </summary>
        [DataMember]
        public string Text { get; set; }

        /// <summary>
        /// Gets the User the posted the tweet.
        /// </summary>
        [DataMember]
        public User User { get; set; }

        /// <summary>
        /// Gets the date and time the tweet was created at.
        /// Value is in UTC format.
        /// </summary>
        /// <exception cref="System.ArgumentException">Thrown when value is not in UTC format.</exception>
        [DataMember]
        public DateTime CreatedAt
        {
            get
            {
                return this.createdAt;
            }
            set
            {
                // Local and Unspecified values are rejected rather than converted.
                if (value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("The DateTime object must be in UTC format");
                }
                this.createdAt = value;
            }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Returns a string representation of this object suitable for debugging.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // A null User prints "null"; CreatedAt is not included.
            return "Text: " + this.Text + "\nID: " + this.ID + "\nIn reply to status ID: " + this.InReplyToStatusID + "\nUser:\n" + (this.User != null ? this.User.ToString() : "null");
        }
        #endregion
    }
}
