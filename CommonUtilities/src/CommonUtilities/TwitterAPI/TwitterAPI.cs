/*
 * Wraps two Twitter REST calls. Each builds its address through ResolveAddress, puts its
 * parameters in the query and goes through Call. Call signs the request with a fresh OAuth Manager
 * made from the four stored credentials and returns the body as text. UpdateStatus turns that JSON
 * into a Tweet through the standard tweet contract, and GetUser deserializes a
 * StandardUserDataContract and converts it to a User. Call also maps HTTP failures to the Twitter
 * exception types.
 */
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using CommonUtilities.Exceptions;
using CommonUtilities.Properties;
using CommonUtilities.TwitterAPI.JsonDataContracts;

namespace CommonUtilities.TwitterAPI
{
    /// <summary>
    /// Calls of the Twitter REST API, signed by OAuth with the given credentials.
    /// </summary>
    public class TwitterAPI
    {
        private string consumerKey;
        private string consumerSecret;
        private string token;
        private string tokenSecret;

        public TwitterAPI(string consumerKey, string consumerSecret, string token, string tokenSecret)
        {
            this.consumerKey = consumerKey;
            this.consumerSecret = consumerSecret;
            this.token = token;
            this.tokenSecret = tokenSecret;
        }

        /// <summary>
        /// Posts a status update and returns the tweet as Twitter stored it.
        /// </summary>
        public Tweet UpdateStatus(string text)
        {
            // The status travels in the query rather than in a body, so Manager signs it as a
            // query parameter and the POST carries no body.
            string url = HttpUtilities.ResolveAddress("https://api.twitter.com/1.1/statuses/update.json") + "?status=" + HttpUtilities.UpperCaseUrlEncode(text);
            return Tweet.ReadFromJSON(Call(url, "POST", Resources.COULD_NOT_UPDATE_STATUS), typeof(StandardTweetDataContract));
        }

        /// <summary>
        /// Looks a user up by screen name.
        /// </summary>
        public User GetUser(string screenName)
        {
            string url = HttpUtilities.ResolveAddress("https://api.twitter.com/1.1/users/show.json") + "?screen_name=" + HttpUtilities.UpperCaseUrlEncode(screenName);
            // The body is turned back into UTF-8 bytes because the serializer reads from a stream.
            using (MemoryStream json = new MemoryStream(Encoding.UTF8.GetBytes(Call(url, "GET", Resources.COULD_NOT_GET_USER))))
                return ((StandardUserDataContract)new DataContractJsonSerializer(typeof(StandardUserDataContract)).ReadObject(json)).GetUser();
        }

        /// <returns>The body of the response.</returns>
        private string Call(string url, string method, string failureText)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            // A new Manager is made for each call. GenerateAuthzHeader gives the request its own
            // timestamp and nonce, and the signature covers the query built by the caller.
            request.Headers.Add("Authorization", HttpUtilities.InitializeTwitterOAuthManager(consumerKey, consumerSecret, token, tokenSecret).GenerateAuthzHeader(url, method));
            if (method == "POST")
                request.ContentLength = 0;
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                // No response means the request never got a status, for example on a refused
                // connection or a timeout; the exception's message is appended.
                if (response == null)
                    throw new TwitterException(failureText + " " + e.Message, e);
                switch ((int)response.StatusCode)
                {
                    case 401: throw new TwitterInvalidAuthenticationException();
                    case 403: throw new TwitterForbiddenException();
                    // Both 420 and 429 count as rate limiting.
                    case 420:
                    case 429: throw new TwitterRateLimitException();
                }
                // Any other status, such as 404 or 500, is reported with its code and the response
                // body, and the WebException is kept as the inner exception.
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    throw new TwitterException(failureText + " " + Resources.HTTP_STATUS_CODE + (int)response.StatusCode + ", " + Resources.RESPONSE + reader.ReadToEnd(), e);
            }
        }
    }
}
