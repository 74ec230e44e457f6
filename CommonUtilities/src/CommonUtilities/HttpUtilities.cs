using System;
using System.Configuration;
using System.Text;

namespace CommonUtilities
{
    public class HttpUtilities
    {
        /// <summary>
        /// Percent-encodes a string as RFC 3986 and OAuth ask: letters, digits and "-._~" stay,
        /// every other UTF-8 byte becomes %XX with upper-case hex digits.
        /// </summary>
        public static string UpperCaseUrlEncode(string value)
        {
            StringBuilder encoded = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                    encoded.Append(c);
                else
                    encoded.Append('%').Append(b.ToString("X2"));
            }
            return encoded.ToString();
        }

        /// <summary>
        /// A manager that holds only the application's credentials, to start a PIN login.
        /// </summary>
        public static OAuth.Manager InitializeTwitterOAuthManager(string consumerKey, string consumerSecret)
        {
            return InitializeTwitterOAuthManager(consumerKey, consumerSecret, "", "");
        }

        public static OAuth.Manager InitializeTwitterOAuthManager(string consumerKey, string consumerSecret, string token, string tokenSecret)
        {
            return new OAuth.Manager(consumerKey, consumerSecret, token, tokenSecret);
        }

        /// <summary>
        /// Gives the address to call for a service address named in the code: when the running
        /// program's appSettings hold a base address under the URL's host name (for example
        /// "api.twitter.com"), that base replaces the scheme, host and port; otherwise the URL is
        /// returned as it is.
        /// </summary>
        public static string ResolveAddress(string url)
        {
            Uri uri = new Uri(url);
            string baseAddress = ConfigurationManager.AppSettings[uri.Host];
            return string.IsNullOrEmpty(baseAddress) ? url : baseAddress.TrimEnd('/') + uri.PathAndQuery;
        }
    }
}
