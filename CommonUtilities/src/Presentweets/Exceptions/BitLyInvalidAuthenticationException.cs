using CommonUtilities.Properties;

namespace Presentweets.Exceptions
{
    /// <summary>
    /// A BitLyInvalidAuthenticationException is a subclass of BitLyException that
    /// is used to indicate that Bit.Ly refused to serve the request for the shortened
    /// URL because the authentication credentials were not valid.
    /// </summary>
    public class BitLyInvalidAuthenticationException : BitLyException
    {
        /// <summary>
        /// Constructs a new BitLyInvalidAuthenticationException
        /// </summary>
        public BitLyInvalidAuthenticationException()
            : base(Resources.BIT_LY_INVALID_AUTHENTICATION_CREDENTIALS)
        {
        }

        /// <summary>
        /// Constructs a new BitLyInvalidAuthenticationException with the supplied userName
        /// and APIKey.
        /// </summary>
        /// <param name="userName">The userName</param>
        /// <param name="APIKey">The APIKey.</param>
        public BitLyInvalidAuthenticationException(string userName, string APIKey)
            : base(Resources.BIT_LY_INVALID_AUTHENTICATION_CREDENTIALS+", "+Resources.USERNAME+" = "+userName+", "+Resources.API_KEY+" = "+APIKey)
        {
        }
    }
}
