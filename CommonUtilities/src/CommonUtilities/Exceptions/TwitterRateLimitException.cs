using CommonUtilities.Properties;

namespace CommonUtilities.Exceptions
{
    /// <summary>
    /// A TwitterRateLimitException is an indication that the application is 
    /// invoking Twitter more then the Twitter defined rate limit.
    /// </summary>
    public class TwitterRateLimitException : TwitterException
    {
        /// <summary>
        /// Constructs a new TwitterRateLimitException.
        /// </summary>
        public TwitterRateLimitException() : base(Resources.TWITTER_RATE_LIMIT)
        {
        }
    }
}
