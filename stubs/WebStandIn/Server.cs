/*
 * STAND-IN, not the real services: Twitter and bit.ly can't be reached here. This small
 * HttpListener server does, in memory, the work the add-in asks of them:
 * - OAuth 1.0a PIN sign-in: /oauth/request_token, the /oauth/authorize page (a screen name is
 *   typed there and the page shows the PIN) and /oauth/access_token, every call checked by its
 *   HMAC-SHA1 signature against the consumer pair the server is given; a user's access token is
 *   worked out from the consumer secret and the screen name, so it is the same on every sign-in
 *   and still valid after a restart;
 * - /1.1/statuses/update.json, /1.1/users/show.json with a generated profile image under
 *   /profile_images/, and the /1.1/statuses/filter.json stream (one JSON status per line);
 * - bit.ly's /v3/shorten (XML answers, links on the bit.ly host) for the accounts it is given,
 *   with an hourly call limit.
 *
 * mono WebStandIn.exe PORT --consumer KEY:SECRET [--bitly LOGIN:APIKEY]... [--bitly-limit CALLS]
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace WebStandIn
{
    public class Server : IDisposable
    {
        /// <summary>
        /// A request or access token. A request token gets its screen name and PIN on the
        /// authorize page; an access token is issued for a screen name.
        /// </summary>
        private class Token
        {
            public string Secret;
            public string ScreenName;
            public string Pin;
        }

        private class Status
        {
            public string ID;
            public string Text;
            public string CreatedAt;
            public string ScreenName;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string consumerKey;
        private readonly string consumerSecret;
        private readonly IDictionary<string, string> bitLyAccounts;
        private readonly int bitLyHourlyLimit;
        private readonly object stateLock = new object();
        private readonly Dictionary<string, Token> requestTokens = new Dictionary<string, Token>();
        private readonly Dictionary<string, string> userIDs = new Dictionary<string, string>();
        private readonly List<Status> statuses = new List<Status>();
        private readonly Dictionary<string, int> bitLyCalls = new Dictionary<string, int>();
        private readonly RandomNumberGenerator random = RandomNumberGenerator.Create();
        private int lastID;
        private int lastLink;
        private bool stopped;

        public Server(int port, string consumerKey, string consumerSecret, IDictionary<string, string> bitLyAccounts, int bitLyHourlyLimit)
        {
            this.listener.Prefixes.Add("http://*:" + port + "/");
            this.consumerKey = consumerKey;
            this.consumerSecret = consumerSecret;
            this.bitLyAccounts = bitLyAccounts;
            this.bitLyHourlyLimit = bitLyHourlyLimit;
        }

        public static void Main(string[] args)
        {
            int port;
            string[] consumer = null;
            Dictionary<string, string> accounts = new Dictionary<string, string>();
            int limit = 100;
            bool valid = args.Length % 2 == 1 && int.TryParse(args[0], out port);
            for (int i = 1; valid && i < args.Length; i += 2)
            {
                string[] pair = args[i + 1].Split(new char[] { ':' }, 2);
                if (args[i] == "--consumer" && pair.Length == 2)
                    consumer = pair;
                else if (args[i] == "--bitly" && pair.Length == 2)
                    accounts[pair[0]] = pair[1];
                else
                    valid = args[i] == "--bitly-limit" && int.TryParse(args[i + 1], out limit);
            }
            if (!valid || consumer == null)
            {
                Console.Error.WriteLine("Usage: WebStandIn.exe PORT --consumer KEY:SECRET [--bitly LOGIN:APIKEY]... [--bitly-limit CALLS]");
                Environment.Exit(2);
            }
            Server server = new Server(int.Parse(args[0]), consumer[0], consumer[1], accounts, limit);
            server.Start();
            Console.WriteLine("Twitter and bit.ly stand-in listening on http://localhost:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            this.listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = this.listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(state => this.Handle(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            lock (this.stateLock)
            {
                this.stopped = true;
                Monitor.PulseAll(this.stateLock);
            }
            this.listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                List<KeyValuePair<string, string>> query = ParseQuery(context.Request.RawUrl);
                // Routes on the path alone, whatever the HTTP method; Twitter accepts only POST
                // for statuses/update.json.
                if (path == "/oauth/request_token")
                    this.RequestToken(context, query);
                else if (path == "/oauth/authorize")
                    this.Authorize(context, query);
                else if (path == "/oauth/access_token")
                    this.AccessToken(context, query);
                else if (path == "/1.1/statuses/update.json")
                    this.UpdateStatus(context, query);
                else if (path == "/1.1/users/show.json")
                    this.ShowUser(context, query);
                else if (path == "/1.1/statuses/filter.json")
                    this.Stream(context, query);
                else if (path.StartsWith("/profile_images/") && path.EndsWith(".png"))
                    this.ProfileImage(context, path.Substring(16, path.Length - 20));
                else if (path == "/v3/shorten")
                    this.Shorten(context, query);
                else
                    Answer(context, 404, "text/plain", "Not found");
            }
            catch (Exception e)
            {
                // Most often the client went away; the answer is dropped.
                Console.Error.WriteLine(context.Request.RawUrl + ": " + e.Message);
            }
            finally
            {
                try { context.Response.Close(); }
                catch (Exception) { }
            }
        }

        private void RequestToken(HttpListenerContext context, List<KeyValuePair<string, string>> query)
        {
            // The signature is checked, but oauth_callback is neither required nor read here;
            // Twitter's request_token endpoint requires it.
            if (this.Authenticate(context.Request, query, null) == null)
            {
                Answer(context, 401, "text/plain", "Could not authenticate you.");
                return;
            }
            Token token = new Token { Secret = this.NewSecret() };
            string key = this.NewSecret();
            lock (this.stateLock)
                this.requestTokens[key] = token;
            Answer(context, 200, "text/plain", "oauth_token=" + key + "&oauth_token_secret=" + token.Secret + "&oauth_callback_confirmed=true");
        }

        /// <summary>
        /// The page the user's browser opens: it asks for the screen name to sign in as, then
        /// shows the PIN that the add-in trades for an access token.
        /// </summary>
        private void Authorize(HttpListenerContext context, List<KeyValuePair<string, string>> query)
        {
            string key = Value(query, "oauth_token") ?? "";
            string screenName = Value(query, "screen_name") ?? "";
            Token token = this.FindRequestToken(key);
            string body;
            if (token == null)
                body = "<p>This request token is unknown or already used.</p>";
            else if (!Regex.IsMatch(screenName, "^[A-Za-z0-9_]{1,15}$"))
                body = "<form method=\"get\" action=\"/oauth/authorize\"><input type=\"hidden\" name=\"oauth_token\" value=\"" + key
                    + "\"><p>Screen name: <input type=\"text\" name=\"screen_name\"></p><p><input type=\"submit\" value=\"Authorize app\"></p></form>";
            else
            {
                lock (this.stateLock)
                {
                    token.ScreenName = screenName;
                    token.Pin = token.Pin ?? (BitConverter.ToUInt32(this.NewBytes(4), 0) % 10000000).ToString("D7");
                }
                body = "<p>You have authorized the application as @" + screenName + ". Enter this PIN in the application:</p><p>PIN: <b>" + token.Pin + "</b></p>";
            }
            Answer(context, token == null ? 404 : 200, "text/html", "<html><head><title>Authorize application</title></head><body>" + body + "</body></html>");
        }

        private void AccessToken(HttpListenerContext context, List<KeyValuePair<string, string>> query)
        {
            string verifier;
            Token token = this.Authenticate(context.Request, query, this.FindRequestToken, out verifier);
            if (token == null || token.Pin == null || verifier != token.Pin)
            {
                Answer(context, 401, "text/plain", "Invalid request token or PIN.");
                return;
            }
            string key = this.AccessTokenKey(token.ScreenName);
            Token access = this.AccessTokenFor(token.ScreenName);
            string userID;
            lock (this.stateLock)
            {
                this.requestTokens.Remove(this.requestTokens.First(pair => pair.Value == token).Key);
                userID = this.userIDs[access.ScreenName];
            }
            Answer(context, 200, "text/plain", "oauth_token=" + key + "&oauth_token_secret=" + access.Secret + "&user_id=" + userID + "&screen_name=" + access.ScreenName);
        }

        private void UpdateStatus(HttpListenerContext context, List<KeyValuePair<string, string>> query)
        {
            Token token = this.Authenticate(context.Request, query, this.FindAccessToken);
            if (token == null)
            {
                AnswerError(context, 401, 32, "Could not authenticate you.");
                return;
            }
            string text = Value(query, "status") ?? "";
            Status status = new Status { Text = text, ScreenName = token.ScreenName, CreatedAt = DateTime.UtcNow.ToString("ddd MMM dd HH:mm:ss +0000 yyyy", CultureInfo.InvariantCulture) };
            bool duplicate;
            lock (this.stateLock)
            {
                Status last = this.statuses.LastOrDefault(s => s.ScreenName == token.ScreenName);
                duplicate = last != null && last.Text == text;
                if (!duplicate && text.Length > 0 && text.Length <= 140)
                {
                    status.ID = (++this.lastID).ToString();
                    this.statuses.Add(status);
                    Monitor.PulseAll(this.stateLock);
                }
            }
            if (duplicate)
                AnswerError(context, 403, 187, "Status is a duplicate.");
            else if (status.ID == null)
                AnswerError(context, 403, 186, "Status is empty or over 140 characters.");
            else
                Answer(context, 200, "application/json", this.StatusJSON(status, context.Request.Url));
        }

        /// <summary>
        /// Only screen names that have signed in to this server are known, so any other account
        /// gives 404 with code 50 where Twitter would return the existing account.
        /// </summary>
        private void ShowUser(HttpListenerContext context, List<KeyValuePair<string, string>> query)
        {
            if (this.Authenticate(context.Request, query, this.FindAccessToken) == null)
                AnswerError(context, 401, 32, "Could not authenticate you.");
            else if (this.UserJSON(Value(query, "screen_name") ?? "", context.Request.Url) == null)
                AnswerError(context, 404, 50, "User not found.");
            else
                Answer(context, 200, "application/json", this.UserJSON(Value(query, "screen_name"), context.Request.Url));
        }

        /// <summary>
        /// Sends every status, posted before or while the stream is open, whose text holds one of
        /// the comma-separated "track" phrases (all statuses without one), one per line.
        /// </summary>
        private void Stream(HttpListenerContext context, List<KeyValuePair<string, string>> query)
        {
            if (this.Authenticate(context.Request, query, this.FindAccessToken) == null)
            {
                AnswerError(context, 401, 32, "Could not authenticate you.");
                return;
            }
            // With no track phrase every status is sent; Twitter's filter stream requires at least
            // one predicate, such as track.
            string[] phrases = (Value(query, "track") ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.SendChunked = true;
            int sent = 0;
            // Nothing is written while waiting for new statuses, unlike Twitter's stream, which
            // sends blank keep-alive lines at intervals.
            while (true)
            {
                List<Status> news;
                lock (this.stateLock)
                {
                    while (!this.stopped && sent == this.statuses.Count)
                        Monitor.Wait(this.stateLock);
                    if (this.stopped)
                        return;
                    news = this.statuses.GetRange(sent, this.statuses.Count - sent);
                    sent = this.statuses.Count;
                }
                foreach (Status status in news)
                    if (phrases.Length == 0 || phrases.Any(phrase => status.Text.IndexOf(phrase.Trim(), StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        byte[] line = Encoding.UTF8.GetBytes(this.StatusJSON(status, context.Request.Url) + "\r\n");
                        context.Response.OutputStream.Write(line, 0, line.Length);
                        context.Response.OutputStream.Flush();
                    }
            }
        }

        /// <summary>
        /// A 48x48 PNG in a colour worked out from the screen name.
        /// </summary>
        private void ProfileImage(HttpListenerContext context, string screenName)
        {
            lock (this.stateLock)
                if (!this.userIDs.ContainsKey(screenName))
                {
                    Answer(context, 404, "text/plain", "Not found");
                    return;
                }
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(screenName));
            using (Bitmap image = new Bitmap(48, 48))
            using (Graphics graphics = Graphics.FromImage(image))
            using (MemoryStream png = new MemoryStream())
            {
                graphics.Clear(Color.FromArgb(hash[0], hash[1], hash[2]));
                graphics.FillEllipse(Brushes.White, 14, 8, 20, 20);
                graphics.FillEllipse(Brushes.White, 8, 30, 32, 30);
                image.Save(png, ImageFormat.Png);
                Answer(context, 200, "image/png", png.ToArray());
            }
        }

        private void Shorten(HttpListenerContext context, List<KeyValuePair<string, string>> query)
        {
            string login = Value(query, "login") ?? "", apiKey, longURL = Value(query, "longUrl");
            string statusText = "OK", shortURL = null;
            Uri uri;
            lock (this.stateLock)
            {
                string window = login + " " + DateTime.UtcNow.ToString("yyyyMMddHH");
                int calls;
                this.bitLyCalls.TryGetValue(window, out calls);
                if (!this.bitLyAccounts.TryGetValue(login, out apiKey))
                    statusText = "INVALID_LOGIN";
                else if (apiKey != Value(query, "apiKey"))
                    statusText = "INVALID_APIKEY";
                else if ((this.bitLyCalls[window] = calls + 1) > this.bitLyHourlyLimit)
                    statusText = "RATE_LIMIT_EXCEEDED";
                else if (!Uri.TryCreate(longURL, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                    statusText = "INVALID_URI";
                else
                    shortURL = "http://bit.ly/" + ToBase36(++this.lastLink);
            }
            XElement response = new XElement("response",
                new XElement("status_code", statusText == "OK" ? 200 : statusText == "RATE_LIMIT_EXCEEDED" ? 403 : 500),
                new XElement("status_txt", statusText),
                new XElement("data", shortURL == null ? null : new object[] { new XElement("url", shortURL), new XElement("long_url", longURL) }));
            Answer(context, 200, "text/xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + response);
        }

        private Token Authenticate(HttpListenerRequest request, List<KeyValuePair<string, string>> query, Func<string, Token> findToken)
        {
            string verifier;
            return this.Authenticate(request, query, findToken, out verifier);
        }

        private Token FindRequestToken(string key)
        {
            Token token;
            lock (this.stateLock)
                this.requestTokens.TryGetValue(key, out token);
            return token;
        }

        /// <returns>The access token whose key this is, or null when the key is not one of this
        /// consumer's.</returns>
        private Token FindAccessToken(string key)
        {
            string screenName = key.Split('-')[0];
            return key == this.AccessTokenKey(screenName) ? this.AccessTokenFor(screenName) : null;
        }

        /// <summary>
        /// Access token keys are "screen name-check", the check and the secret worked out from the
        /// consumer secret and the screen name.
        /// </summary>
        private string AccessTokenKey(string screenName)
        {
            return screenName + "-" + this.Derive("token", screenName);
        }

        /// <summary>
        /// The user's access token; the user becomes known to the server.
        /// </summary>
        private Token AccessTokenFor(string screenName)
        {
            lock (this.stateLock)
                if (!this.userIDs.ContainsKey(screenName))
                    this.userIDs[screenName] = (++this.lastID).ToString();
            return new Token { Secret = this.Derive("secret", screenName), ScreenName = screenName };
        }

        private string Derive(string purpose, string screenName)
        {
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(this.consumerSecret)))
                return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(purpose + ":" + screenName)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Checks the request's OAuth header: the consumer key, the token (found by findToken, or
        /// none when findToken is null) and the HMAC-SHA1 signature over the method, the address,
        /// the oauth_ parameters and the query. Returns the token, an empty one when findToken is
        /// null, or null when any of them is wrong.
        /// </summary>
        private Token Authenticate(HttpListenerRequest request, List<KeyValuePair<string, string>> query, Func<string, Token> findToken, out string verifier)
        {
            Dictionary<string, string> oauth = new Dictionary<string, string>();
            string header = request.Headers["Authorization"] ?? "";
            foreach (Match match in Regex.Matches(header, "(\\w+)=\"([^\"]*)\""))
                oauth[match.Groups[1].Value] = Uri.UnescapeDataString(match.Groups[2].Value);
            oauth.TryGetValue("oauth_verifier", out verifier);

            Token token = null;
            string value;
            // oauth_timestamp and oauth_nonce are never checked here; Twitter rejects a request
            // whose timestamp is too far from its clock.
            if (!header.StartsWith("OAuth ") || !oauth.TryGetValue("oauth_consumer_key", out value) || value != this.consumerKey
                || !oauth.TryGetValue("oauth_signature_method", out value) || value != "HMAC-SHA1" || !oauth.ContainsKey("oauth_signature"))
                return null;
            if (findToken == null)
                token = new Token { Secret = "" };
            else if (oauth.TryGetValue("oauth_token", out value))
                token = findToken(value);
            if (token == null)
                return null;

            IEnumerable<string> parameters = oauth.Where(pair => pair.Key != "oauth_signature").Concat(query)
                .Select(pair => new { Name = Encode(pair.Key), Value = Encode(pair.Value) })
                .OrderBy(pair => pair.Name, StringComparer.Ordinal).ThenBy(pair => pair.Value, StringComparer.Ordinal)
                .Select(pair => pair.Name + "=" + pair.Value);
            string baseString = request.HttpMethod.ToUpperInvariant() + "&" + Encode(request.Url.GetLeftPart(UriPartial.Path)) + "&" + Encode(string.Join("&", parameters));
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(Encode(this.consumerSecret) + "&" + Encode(token.Secret))))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(baseString))) == oauth["oauth_signature"] ? token : null;
        }

        private string StatusJSON(Status status, Uri address)
        {
            // A status carries only these fields, far fewer than Twitter's tweet object.
            return "{\"id_str\":" + Quote(status.ID) + ",\"text\":" + Quote(status.Text) + ",\"created_at\":" + Quote(status.CreatedAt)
                + ",\"in_reply_to_status_id_str\":null,\"user\":" + this.UserJSON(status.ScreenName, address) + "}";
        }

        /// <returns>The user's JSON, or null for a screen name that never signed in.</returns>
        private string UserJSON(string screenName, Uri address)
        {
            string userID;
            lock (this.stateLock)
                if (!this.userIDs.TryGetValue(screenName, out userID))
                    return null;
            // A user carries only four fields, with the name set to the screen name; Twitter's
            // user object has many more fields and a separate display name.
            return "{\"id_str\":" + Quote(userID) + ",\"screen_name\":" + Quote(screenName) + ",\"name\":" + Quote(screenName)
                + ",\"profile_image_url\":" + Quote(address.GetLeftPart(UriPartial.Authority) + "/profile_images/" + screenName + ".png") + "}";
        }

        private static List<KeyValuePair<string, string>> ParseQuery(string rawURL)
        {
            List<KeyValuePair<string, string>> query = new List<KeyValuePair<string, string>>();
            int start = rawURL.IndexOf('?');
            if (start >= 0)
                foreach (string pair in rawURL.Substring(start + 1).Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] nameAndValue = pair.Split(new char[] { '=' }, 2);
                    query.Add(new KeyValuePair<string, string>(Decode(nameAndValue[0]), nameAndValue.Length == 2 ? Decode(nameAndValue[1]) : ""));
                }
            return query;
        }

        private static string Value(List<KeyValuePair<string, string>> query, string name)
        {
            return query.Where(pair => pair.Key == name).Select(pair => pair.Value).FirstOrDefault();
        }

        private static string Decode(string formEncoded)
        {
            return Uri.UnescapeDataString(formEncoded.Replace('+', ' '));
        }

        /// <summary>
        /// RFC 3986 percent-encoding of the UTF-8 bytes, as OAuth signatures need it.
        /// </summary>
        private static string Encode(string value)
        {
            StringBuilder encoded = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value))
                encoded.Append((b >= 'A' && b <= 'Z') || (b >= 'a' && b <= 'z') || (b >= '0' && b <= '9') || "-._~".IndexOf((char)b) >= 0 ? ((char)b).ToString() : "%" + b.ToString("X2"));
            return encoded.ToString();
        }

        private static string Quote(string text)
        {
            StringBuilder quoted = new StringBuilder("\"");
            foreach (char c in text)
                quoted.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? "\\u" + ((int)c).ToString("x4") : c.ToString());
            return quoted.Append('"').ToString();
        }

        private static string ToBase36(int number)
        {
            string digits = "";
            do
            {
                digits = "0123456789abcdefghijklmnopqrstuvwxyz"[number % 36] + digits;
                number /= 36;
            } while (number > 0);
            return digits;
        }

        private byte[] NewBytes(int count)
        {
            byte[] bytes = new byte[count];
            lock (this.random)
                this.random.GetBytes(bytes);
            return bytes;
        }

        private string NewSecret()
        {
            return string.Concat(this.NewBytes(20).Select(b => b.ToString("x2")));
        }

        private static void AnswerError(HttpListenerContext context, int statusCode, int errorCode, string message)
        {
            Answer(context, statusCode, "application/json", "{\"errors\":[{\"code\":" + errorCode + ",\"message\":" + Quote(message) + "}]}");
        }

        private static void Answer(HttpListenerContext context, int statusCode, string contentType, string body)
        {
            Answer(context, statusCode, contentType + "; charset=utf-8", Encoding.UTF8.GetBytes(body));
        }

        private static void Answer(HttpListenerContext context, int statusCode, string contentType, byte[] body)
        {
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
