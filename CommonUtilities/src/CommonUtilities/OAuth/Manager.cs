/*
 * Signs requests with OAuth 1.0a and runs the two token exchanges of the PIN sign-in. A Manager
 * keeps the consumer pair and the current token pair in its indexer. AcquireRequestToken clears
 * the token, sends a signed request carrying oauth_callback=oob and stores the request token it
 * gets back. AcquireAccessToken then signs with that request token plus oauth_verifier and stores
 * the access token in its place. GenerateAuthzHeader builds the signature base string from the
 * method, the address without its query, the oauth_ fields and the query parameters, and keys
 * HMAC-SHA1 with both secrets; OAuthResponse splits a form-encoded reply into a name lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace CommonUtilities.OAuth
{
    /// <summary>
    /// OAuth 1.0a client (RFC 5849) signing with HMAC-SHA1. The indexer holds "consumer_key",
    /// "consumer_secret", "token" and "token_secret"; acquiring a token replaces the last two.
    /// </summary>
    public class Manager
    {
        /// <summary>
        /// Backs the indexer; a name that was never set reads as null instead of throwing.
        /// </summary>
        private IDictionary<string, string> parameters = new Dictionary<string, string>();

        public Manager(string consumerKey, string consumerSecret, string token, string tokenSecret)
        {
            this["consumer_key"] = consumerKey;
            this["consumer_secret"] = consumerSecret;
            this["token"] = token;
            this["token_secret"] = tokenSecret;
        }

        public string this[string name]
        {
            get
            {
                string value;
                return this.parameters.TryGetValue(name, out value) ? value : null;
            }
            set { this.parameters[name] = value; }
        }

        /// <summary>
        /// First step of the PIN flow: asks for a request token with the "oob" callback.
        /// </summary>
        public OAuthResponse AcquireRequestToken(string url, string method)
        {
            // The request-token call must be signed with the consumer secret alone, so any earlier
            // pair is cleared: with an empty token GenerateAuthzHeader leaves oauth_token out and
            // the signing key ends in a bare "&".
            this["token"] = "";
            this["token_secret"] = "";
            return AcquireToken(url, method, "oauth_callback", "oob");
        }

        /// <summary>
        /// Last step of the PIN flow: trades the request token and the PIN for an access token.
        /// </summary>
        public OAuthResponse AcquireAccessToken(string url, string method, string pin)
        {
            // Signs with the request token that AcquireRequestToken stored on this same instance,
            // so it must follow that call; on success the access token replaces the request token.
            return AcquireToken(url, method, "oauth_verifier", pin);
        }

        /// <summary>
        /// The Authorization header for a request to url, whose query parameters are signed.
        /// </summary>
        public string GenerateAuthzHeader(string url, string method)
        {
            // Each call gets a fresh timestamp and a 32-hex-digit nonce from a new Guid.
            return GenerateAuthzHeader(url, method, null, null, NewTimestamp(), Guid.NewGuid().ToString("N"));
        }

        private static string NewTimestamp()
        {
            // Whole seconds since the Unix epoch in UTC; the cast to long drops the fraction of
            // the current second.
            return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
        }

        internal string GenerateAuthzHeader(string url, string method, string extraName, string extraValue, string timestamp, string nonce)
        {
            // Ordinal sorting keeps the header fields in name order, and oauth_signature joins
            // them in that order once it is computed.
            SortedDictionary<string, string> oauth = new SortedDictionary<string, string>(StringComparer.Ordinal);
            oauth["oauth_consumer_key"] = this["consumer_key"];
            oauth["oauth_nonce"] = nonce;
            oauth["oauth_signature_method"] = "HMAC-SHA1";
            oauth["oauth_timestamp"] = timestamp;
            oauth["oauth_version"] = "1.0";
            // An empty or null token leaves oauth_token out of both the signature and the header.
            if (!string.IsNullOrEmpty(this["token"]))
                oauth["oauth_token"] = this["token"];
            // The PIN-flow field, oauth_callback or oauth_verifier, is signed and sent with the
            // other oauth_ fields.
            if (extraName != null)
                oauth[extraName] = extraValue;

            Uri uri = new Uri(url);
            List<KeyValuePair<string, string>> signed = new List<KeyValuePair<string, string>>();
            foreach (KeyValuePair<string, string> pair in oauth)
                signed.Add(new KeyValuePair<string, string>(HttpUtilities.UpperCaseUrlEncode(pair.Key), HttpUtilities.UpperCaseUrlEncode(pair.Value)));
            // Query parameters are signed as well. A pair without "=" counts as a name with an
            // empty value, so "a&b=1" gives a= and b=1.
            foreach (string pair in uri.Query.TrimStart('?').Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] nameAndValue = pair.Split(new char[] { '=' }, 2);
                signed.Add(new KeyValuePair<string, string>(Reencode(nameAndValue[0]), nameAndValue.Length > 1 ? Reencode(nameAndValue[1]) : ""));
            }
            // Encoded names sort by byte order, and equal names by their values.
            IEnumerable<string> normalized = signed.OrderBy(pair => pair.Key, StringComparer.Ordinal).ThenBy(pair => pair.Value, StringComparer.Ordinal)
                .Select(pair => pair.Key + "=" + pair.Value);

            string baseURL = uri.Scheme + "://" + uri.Host + (uri.IsDefaultPort ? "" : ":" + uri.Port) + uri.AbsolutePath;
            // The parameter string is encoded a second time here, so its "=" and "&" appear as %3D
            // and %26 in the base string.
            string baseString = method.ToUpperInvariant() + "&" + HttpUtilities.UpperCaseUrlEncode(baseURL) + "&" + HttpUtilities.UpperCaseUrlEncode(string.Join("&", normalized));
            // The key is the encoded consumer secret, "&", then the encoded token secret. A null
            // token secret counts as empty, so the key still ends in "&".
            string key = HttpUtilities.UpperCaseUrlEncode(this["consumer_secret"]) + "&" + HttpUtilities.UpperCaseUrlEncode(this["token_secret"] ?? "");
            // Both the key and the base string contain only percent-encoded ASCII, so ASCII
            // encoding loses nothing.
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)))
                oauth["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));

            List<string> header = new List<string>();
            foreach (KeyValuePair<string, string> pair in oauth)
                header.Add(pair.Key + "=\"" + HttpUtilities.UpperCaseUrlEncode(pair.Value) + "\"");
            return "OAuth " + string.Join(", ", header);
        }

        private static string Reencode(string formEncoded)
        {
            // Reads "+" as a space, as form encoding does, then unescapes and re-encodes; for
            // example "a+b%2c" becomes "a%20b%2C".
            return HttpUtilities.UpperCaseUrlEncode(Uri.UnescapeDataString(formEncoded.Replace('+', ' ')));
        }

        private OAuthResponse AcquireToken(string url, string method, string extraName, string extraValue)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Headers.Add("Authorization", GenerateAuthzHeader(url, method, extraName, extraValue, NewTimestamp(), Guid.NewGuid().ToString("N")));
            // The token calls send no body, so a POST announces a length of zero.
            if (method == "POST")
                request.ContentLength = 0;
            // A failing status makes GetResponse throw a WebException that reaches the caller, and
            // the stored pair stays as it was before this call.
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                OAuthResponse oauthResponse = new OAuthResponse(reader.ReadToEnd());
                // A reply without these fields stores null. GenerateAuthzHeader then treats the
                // token as absent and the secret as empty.
                this["token"] = oauthResponse["oauth_token"];
                this["token_secret"] = oauthResponse["oauth_token_secret"];
                return oauthResponse;
            }
        }
    }

    /// <summary>
    /// The form-encoded body of a token response.
    /// </summary>
    public class OAuthResponse
    {
        private IDictionary<string, string> values = new Dictionary<string, string>();

        public string AllText { get; private set; }

        public OAuthResponse(string allText)
        {
            this.AllText = allText;
            // Pairs without "=" are skipped and a repeated name keeps its last value. Values are
            // unescaped but names are not, and "+" is not read as a space.
            foreach (string pair in allText.Split('&'))
            {
                string[] nameAndValue = pair.Split(new char[] { '=' }, 2);
                if (nameAndValue.Length == 2)
                    this.values[nameAndValue[0]] = Uri.UnescapeDataString(nameAndValue[1]);
            }
        }

        public string this[string name]
        {
            get
            {
                string value;
                return this.values.TryGetValue(name, out value) ? value : null;
            }
        }
    }
}
