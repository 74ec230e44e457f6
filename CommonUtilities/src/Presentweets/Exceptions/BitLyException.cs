using System;

namespace Presentweets.Exceptions
{
    /// <summary>
    /// A BitLyException is an indication that there was a problem invoking the BitLy API.
    /// </summary>
    public class BitLyException : Exception
    {
        /// <summary>
        /// Constructs a new BitLyException.
        /// </summary>
        public BitLyException()
            : base()
        {
        }

        /// <summary>
        /// Constructs a new BitLyException with the supplied error message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for this
        /// exception.</param>
        public BitLyException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new BitLyException with the supplied error message and
        /// cause exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for this
        /// exception.</param>
        /// <param name="innerException">The exception that is the cause of the
        /// current exception.</param> 
        public BitLyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
