using System;

namespace CommonUtilities.Exceptions
{
    /// <summary>
    /// A StreamingMustWaitException is an indication that the application must wait until
    /// after a certain point in time before it attempts to reconnect to the twitter streaming
    /// service.
    /// </summary>
    public class StreamingMustWaitException : TwitterException
    {
        /// <summary>
        ///  Gets/sets the time in milliseconds that the client must wait before
        ///  attempting to reconnect to the twitter streaming service.
        /// </summary>
        public int WaitTime { get; private set; }

        /// <summary>
        /// Constructs a new StreamingMustWaitException with the supplied wait time.
        /// </summary>
        /// <param name="waitTime">the time in milliseconds which the client must wait
        /// before reconnecting.</param>
        public StreamingMustWaitException(int waitTime)
            : base()
        {
            // The wait time is stored unchecked, in milliseconds. Zero or negative values reach
            // callers as given.
            this.WaitTime = waitTime;
        }

        /// <summary>
        /// Constructs a new StreamingMustWaitException with the supplied wait time and
        /// message.
        /// </summary>
        /// <param name="waitTime">the time in milliseconds which the client must wait
        /// before reconnecting.</param>
        /// <param name="message">The error message that explains the reason for this
        /// exception.</param>
        public StreamingMustWaitException(int waitTime, string message)
            : base(message)
        {
            // Same unchecked wait time as the parameterless form; only the message differs.
            this.WaitTime = waitTime;
        }

        /// <summary>
        /// Constructs a new StreamingMustWaitException with the supplied error wait time,
        /// message and cause exception.
        /// </summary>
        /// <param name="waitTime">the time in milliseconds which the client must wait
        /// before reconnecting.</param>
        /// <param name="message">The error message that explains the reason for this
        /// exception.</param>
        /// <param name="innerException">The exception that is the cause of the
        /// current exception.</param>
        public StreamingMustWaitException(int waitTime, string message, Exception innerException)
            : base(message, innerException)
        {
            // The inner exception keeps the original cause, and WaitTime is stored exactly as in
            // the other constructors.
            this.WaitTime = waitTime;
        }

    }
}
