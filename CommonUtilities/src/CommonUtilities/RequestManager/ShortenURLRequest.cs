/*
 * Shortens a link through bit.ly's v3 API and maps the answer to a result or an exception. The
 * login, API key and long URL go in the query, encoded, with XML asked for. The answer's
 * status_txt decides between returning the short link and throwing one of the BitLy exceptions.
 * HTTP and XML failures are not caught and reach the caller.
 */
using System.Net;
using System.Xml;
using CommonUtilities.Properties;
using Presentweets.Exceptions;

namespace CommonUtilities.RequestManager
{
    /// <summary>
    /// Asks bit.ly for a short link to LongURL; the result is the short link as a string.
    /// </summary>
    public class ShortenURLRequest : BitLyRequest
    {
        public string LongURL { get; set; }

        public ShortenURLRequest(string longURL, string userName, string apiKey) : base(userName, apiKey)
        {
            this.LongURL = longURL;
        }

        public override object Submit()
        {
            // ResolveAddress lets appSettings send the call to another host; the query is appended
            // after that.
            string url = HttpUtilities.ResolveAddress("http://api.bit.ly/v3/shorten")
                + "?login=" + HttpUtilities.UpperCaseUrlEncode(UserName) + "&apiKey=" + HttpUtilities.UpperCaseUrlEncode(APIKey)
                + "&longUrl=" + HttpUtilities.UpperCaseUrlEncode(LongURL) + "&format=xml";
            XmlDocument document = new XmlDocument();
            // With no resolver, loading the answer fetches no DTD or external entity that it
            // names.
            document.XmlResolver = null;
            using (WebResponse response = WebRequest.Create(url).GetResponse())
                document.Load(response.GetResponseStream());

            XmlNode status = document.SelectSingleNode("/response/status_txt");
            // A missing status_txt switches on null and ends in the default case, as does any
            // status text not listed here.
            switch (status == null ? null : status.InnerText)
            {
                case "OK":
                    XmlNode shortURL = document.SelectSingleNode("/response/data/url");
                    // An OK answer with a missing or blank url still fails.
                    if (shortURL == null || shortURL.InnerText.Trim() == "")
                        throw new BitLyException(Resources.NO_SHORTENED_URL_IN_XML_RESPONSE);
                    return shortURL.InnerText.Trim();
                case "INVALID_LOGIN":
                case "INVALID_APIKEY":
                    throw new BitLyInvalidAuthenticationException(UserName, APIKey);
                case "RATE_LIMIT_EXCEEDED":
                    throw new BitLyRateLimitException();
                default:
                    throw new BitLyUnknownErrorException();
            }
        }
    }
}
