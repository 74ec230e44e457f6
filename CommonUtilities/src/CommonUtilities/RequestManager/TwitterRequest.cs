namespace CommonUtilities.RequestManager
{
    ///<summary>
    /// A TwitterRequest is an invocation of the TwitterAPI.
    ///</summary>
    public abstract class TwitterRequest : IRequest {
        ///<summary>
        /// The public part of the two part authentication token.
        ///</summary>
        public string Token { get; set; }

        ///<summary>
        /// The secret part of the two part authentication token.
        ///</summary>
        public string TokenSecret { get; set; }

        ///<summary>
        /// The developer's consumer key.
        ///</summary>
        public string ConsumerKey { get; set; }

        ///<summary>
        /// The developer's consumer secret.
        ///</summary>
        public string ConsumerSecret { get; set; }

        ///<summary>
        /// Constructs a new TwitterRequest.
        /// </summary>
        /// <param name="consumerKey">The consumer key.</param>
        /// <param name="consumerSecret">The consumer secret.</param>
        /// <param name="token">The token.</param>
        /// <param name="tokenSecret">The token secret.</param>
        public TwitterRequest(string consumerKey, string consumerSecret, string token, string tokenSecret) {
            // Credentials are stored without validation. Null or empty values only surface when a
            // subclass's Submit uses them. The setters are public, so values may change before
            // Submit.
            this.ConsumerKey = consumerKey;
            this.ConsumerSecret = consumerSecret;
            this.Token = token;
            this.TokenSecret = tokenSecret;
        }

        ///<summary>
        /// Called by the twitter service hub to invoke a request.
        /// A result of type object is returned which represents the results of the request.
        /// To determine the error, if any:
        /// 1. Check if the returned object is null.
        ///    A non-null object is acceptable.
        /// 2) For non null objects, check if it is a subclass of TwitterException ( .NET exception ).
        ///    If it is not then all done. else, retrieve the error string by
        ///    invoking ToString on the returned object.
        ///</summary>
        public abstract object Submit();
    }
}
