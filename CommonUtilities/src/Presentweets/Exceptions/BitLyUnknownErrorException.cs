using CommonUtilities.Properties;

namespace Presentweets.Exceptions
{
    /// <summary>
    /// A BitLyUnknownErrorException is a subclass of BitLyException that is used when
    /// Bit.Ly has returned an error indicating that this is a bug in the bit.ly service.
    /// </summary>
    public class BitLyUnknownErrorException : BitLyException
    {
        /// <summary>
        /// Constructs a new BitLyUnknownErrorException.
        /// </summary>
        public BitLyUnknownErrorException()
            : base(Resources.BIT_LY_UNKNOWN_ERROR)
        {
        }
    }
}
