using CommonUtilities.Properties;

namespace CommonUtilities.Exceptions
{
    /// <summary>
    /// A TwitterForbiddenException is a subclass of TwitterException is an indication
    /// that the application is attempting to invoke a Twitter API operation that
    /// it is not allowed to invoke.
    /// </summary>
    public class TwitterForbiddenException : TwitterException
    {
        /// <summary>
        /// Constructs a new TwitterForbiddenException.
        /// </summary>
        public TwitterForbiddenException()
            : base(Resources.TWITTER_FORBIDDEN)
        {
        }
    }
}
