using CommonUtilities.Properties;

namespace CommonUtilities.Exceptions
{
    /// <summary>
    /// A TwitterInvalidAuthenticationException is a subclass of TwitterException that
    /// is used to indicate that Twitter refused to serve the requested result because
    /// the authentication credentials were not valid.
    /// </summary>
    public class TwitterInvalidAuthenticationException : TwitterException
    {
        /// <summary>
        /// Constructs a new TwitterInvalidAuthenticationException.
        /// </summary>
        public TwitterInvalidAuthenticationException()
            : base(Resources.TWITTER_INVALID_AUTHENTICATION_CREDENTIALS)
        {
        }

        /// <summary>
        /// Constructs a new TwitterInvalidAuthenticationException with the supplied token
        /// and tokenSecret. The message names the token only, so the secret is never shown.
        /// </summary>
        /// <param name="token">The token</param>
        /// <param name="tokenSecret">The tokenSecret.</param>
        public TwitterInvalidAuthenticationException(string token, string tokenSecret)
            : base(Resources.TWITTER_INVALID_AUTHENTICATION_CREDENTIALS + ", " + Resources.TOKEN + " = " + token)
        {
        }
    }
}
