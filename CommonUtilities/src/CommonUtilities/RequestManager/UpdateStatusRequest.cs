using System;
using CommonUtilities.Properties;

namespace CommonUtilities.RequestManager
{
    ///<summary>
    /// Class representing a TwitterAPI update status invocation.
    ///</summary>
    public class UpdateStatusRequest : TwitterRequest 
    {
        /// <summary>
        /// This backing field lets the setter enforce the length limit.
        /// </summary>
        private string updateText;

        ///<summary>
        /// Gets or sets the text of the update.
        /// </summary>
        public string UpdateText
        {
            get
            {
                return this.updateText;
            }
            set
            {
                // Length counts UTF-16 code units, so exactly 140 is accepted and a character
                // outside the BMP counts as two. A null value throws NullReferenceException.
                if (value.Length > 140)
                {
                    throw new ArgumentException(Resources.TWEET_TEXT_LONGER_THAN_140);
                }
                updateText = value;
            }
        }

        ///<summary>
        /// Constructs a new UpdateStatusRequest.
        /// </summary>
        /// <param name="updateText">The text to tweet.</param>
        /// <param name="consumerKey">The developer's consumer key.</param>
        /// <param name="consumerSecret">The developer's consumer secret.</param>
        /// <param name="token">The token part of the 2 part authentication token.</param>
        /// <param name="tokenSecret">The secret part of the 2 part authentication token.</param>
        public UpdateStatusRequest(string updateText, string consumerKey, string consumerSecret, string token, string tokenSecret) : base(consumerKey, consumerSecret, token, tokenSecret)
        {
            if (updateText.Length > 140)
            {
                throw new ArgumentException(Resources.TWEET_TEXT_LONGER_THAN_140);
            }
            // Assigning through the property keeps the setter's length rule in force after
            // construction.
            this.UpdateText = updateText;
        }

        public override object Submit()
        {
            // A new TwitterAPI is built on each Submit from the current property values, so
            // credentials changed after construction take effect. The result is returned as is,
            // per the base-class contract.
            TwitterAPI.TwitterAPI twitterAPI = new TwitterAPI.TwitterAPI(ConsumerKey, ConsumerSecret,  Token, TokenSecret);
            return twitterAPI.UpdateStatus(UpdateText);
        }
    }
}
