/*
 * Base exception for the application's own errors, with an optional message and an optional
 * wrapped inner exception.
 */
using System;

namespace Presentweets.Exceptions
{
    public class PresentweetsException : Exception
    {
        public PresentweetsException() { }
        public PresentweetsException(String message) : base(message) { }
        public PresentweetsException(String message, Exception innerException) : base(message, innerException) { }
    }
}
