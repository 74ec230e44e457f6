/*
 * Link checks built on System.Uri. ParseURL reports whether a string can be built as a Uri, and
 * GetHost returns that Uri's host. Both turn any construction exception into false or null.
 */
using System;

namespace Presentweets
{
    /// <summary>
    /// Parses a given URL, checking if it is valid.
    /// </summary>
    public class URLParser
    {
        /// <summary>
        /// Parses a given url, returning a boolean stating if
        /// it is valid or not.
        /// </summary>
        /// <param name="URL"></param>
        /// <returns></returns>
        public static Boolean ParseURL(String URL)
        {
            try
            {
                // The single-argument Uri constructor rejects relative strings, so a link must
                // include a scheme.
                Uri uri = new Uri(URL);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Gets the host of a given URL.
        /// </summary>
        /// <param name="URL"></param>
        /// <returns></returns>
        public static String GetHost(String URL)
        {
            try
            {
                Uri uri = new Uri(URL);
                return uri.Host;
            }
            catch (Exception)
            {
                // The callers compare the result with Equals, so they call ParseURL first and
                // never reach this null.
                return null;
            }
        }
    }
}
