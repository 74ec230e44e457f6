/*
 * Defines the exception raised when link-shortener login data cannot be saved. It extends
 * PresentweetsException, and it has three constructors. The parameterless one takes its message
 * from the localized resource COULD_NOT_SAVE_BIT_LY_AUTHENTICATION_FILE. The others pass a
 * caller's message, and optionally the causing exception, straight to the base class so the
 * original failure is kept.
 */
using System;
using Presentweets.Properties;

namespace Presentweets.Exceptions
{
    public class SaveBitLyAuthenticationDataException : PresentweetsException
    {
        /// <summary>
        /// Instantiates a new exception.
        /// </summary>
        public SaveBitLyAuthenticationDataException() :
            base(Resources.COULD_NOT_SAVE_BIT_LY_AUTHENTICATION_FILE)
        {

        }

        /// <summary>
        /// Instantiates a new exception with the passed message.
        /// </summary>
        /// <param name="message">A message detailing the exception.</param>
        public SaveBitLyAuthenticationDataException(String message)
            : base(message)
        {

        }

        /// <summary>
        /// Instantiates a new exception wrapping another exception with the specified message.
        /// </summary>
        /// <param name="message">A message detailing the exception.</param>
        /// <param name="innerException">Another exception that was the cause of this one.</param>
        public SaveBitLyAuthenticationDataException(String message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
