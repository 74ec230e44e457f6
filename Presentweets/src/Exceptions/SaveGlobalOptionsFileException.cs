/*
 * Error raised when the general options cannot be written. The parameterless constructor takes its
 * message from the localized resource text, and the other two accept a caller-supplied message.
 */
using System;

namespace Presentweets.Exceptions
{
    public class SaveGlobalOptionsFileException : PresentweetsException
    {
        public SaveGlobalOptionsFileException() : base(Properties.Resources.COULD_NOT_SAVE_CONFIGURATION_FILE) { }
        public SaveGlobalOptionsFileException(String message) : base(message) { }
        public SaveGlobalOptionsFileException(String message, Exception innerException) : base(message, innerException) { }
    }
}
