namespace CommonUtilities.RequestManager
{
    /// <summary>
    /// Class representing a Bit.Ly API invocation.
    /// </summary>
    public abstract class BitLyRequest : IRequest
    {
        /// <summary>
        /// The Bit.Ly API key to authenticate with.
        /// </summary>
        public string APIKey { get; set; }

        /// <summary>
        /// The Bit.Ly user to authenticate with.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Constructs a new BitLyRequest.
        /// </summary>
        /// <param name="userName">The user as whom the request should be made.</param>
        /// <param name="APIKey">The Bit.Ly API key used for authentication.</param>
        public BitLyRequest(string userName, string APIKey)
        {
            // The parameter shares the property's name, so "this." is required. Without it the
            // parameter would be assigned to itself and the property would stay null. Values are
            // stored unchecked.
            this.APIKey = APIKey;
            this.UserName = userName;
        }

        /// <summary>
        /// Called by the service hub to invoke a request.
        /// A result of type object is returned which represents the results of the request.
        /// To determine the error, if any:
        /// 1. Check if the returned object is null.
        ///    A non-null object is acceptable.
        /// 2) For non null objects, check if it is a subclass of BitLyException ( .NET exception ).
        ///    If it is not then all done. else, retrieve the error string by
        ///    invoking ToString on the returned object.
        /// </summary>
        public abstract object Submit();
    }
}
