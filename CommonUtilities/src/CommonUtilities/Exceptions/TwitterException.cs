using System;

namespace CommonUtilities.Exceptions
{
    /// <summary>
    /// A TwitterException indicates there was some problem with accessing the Twitter API
    /// or an understanding of the state of that API or its results.
    /// </summary>
    public class TwitterException : Exception
    {
        /// <summary>
        /// Constructs a new TwitterException.
        /// </summary>
        public TwitterException()
            : base()
        {
        }

        /// <summary>
        /// Constructs a new TwitterException with the supplied error message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for this
        /// exception.</param>
        public TwitterException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new TwitterException with the supplied error message and
        /// cause exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for this
        /// exception.</param>
        /// <param name="innerException">The exception that is the cause of the
        /// current exception.</param>
        public TwitterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
