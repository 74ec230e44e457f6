using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace CommonUtilities.RequestManager
{
    public class FailedRequestResponse
    {
        private IRequest originalRequest;
        private Exception error;
        public IRequest OriginalRequest
        {
            get { return this.originalRequest; }
            private set { this.originalRequest = value; }
        }
        public Exception Error
        {
            get { return this.error; }
            private set { this.error = value; }
        }
        public FailedRequestResponse(IRequest request, Exception error)
        {
            this.OriginalRequest = request;
            this.Error = error;
        }
    }
}

namespace CommonUtilities.RequestManager
{
    public class RequestsManager
    {
        private readonly object requestsLock = new object();
        private Queue<IRequest> requests;
        private volatile bool stop;
        private IDictionary<Type, SuccessfulRequestEventHandler> successfullRequestHandlers;
        private IDictionary<Type, FailedRequestEventHandler> failedRequestHandlers;
        private IDictionary<IRequest, SuccessfulRequestEventHandler> successfullRequestHandlersForObjects;
        private IDictionary<IRequest, FailedRequestEventHandler> failedRequestHandlersForObjects;

        public RequestsManager()
        {
            this.stop = false;
            this.requests = new Queue<IRequest>();
            this.successfullRequestHandlers = new Dictionary<Type, SuccessfulRequestEventHandler>();
            this.failedRequestHandlers = new Dictionary<Type, FailedRequestEventHandler>();
            this.successfullRequestHandlersForObjects = new Dictionary<IRequest, SuccessfulRequestEventHandler>();
            this.failedRequestHandlersForObjects = new Dictionary<IRequest, FailedRequestEventHandler>();
        }

        public void NewRequest(IRequest request)
        {
            lock (this.requestsLock)
            {
                this.requests.Enqueue(request);
                Monitor.Pulse(this.requestsLock);
            }
        }

        public void NewRequest(IRequest request, SuccessfulRequestEventHandler successEventHandler = null, FailedRequestEventHandler failureEventHandler = null)
        {
            lock (this.requestsLock)
            {
                this.successfullRequestHandlersForObjects[request] = successEventHandler;
                this.failedRequestHandlersForObjects[request] = failureEventHandler;
                this.requests.Enqueue(request);
                Monitor.Pulse(this.requestsLock);
            }
        }

        public void AddSuccessfulRequestEventHandler(Type t, SuccessfulRequestEventHandler eventHandler)
        {
            if (t.GetInterface(typeof(IRequest).FullName) == null)
            {
                throw new ArgumentException("The type must subclass \"IRequest\"");
            }
            lock (this.requestsLock)
            {
                this.successfullRequestHandlers[t] = eventHandler;
            }
        }

        public void AddFailedRequestEventHandler(Type t, FailedRequestEventHandler eventHandler)
        {
            if (t.GetInterface(typeof(IRequest).FullName) == null)
            {
                throw new ArgumentException("The type must subclass \"IRequest\"");
            }
            lock (this.requestsLock)
            {
                this.failedRequestHandlers[t] = eventHandler;
            }
        }

        public void Run()
        {
            int count;
            while (!this.stop)
            {
                lock (this.requestsLock)
                {
                    while (this.requests.Count == 0 && !this.stop)
                    {
                        Monitor.Wait(this.requestsLock);
                    }
                }
                lock (this.requestsLock)
                {
                    count = this.requests.Count;
                }
                while (count != 0)
                {
                    IRequest request;
                    lock (this.requestsLock)
                    {
                        request = this.requests.Dequeue();
                    }
                    try
                    {
                        object result = request.Submit();
                        SuccessfulRequestEventHandler successEventHandler;
                        bool ownHandler, typeHandler;
                        lock (this.requestsLock)
                        {
                            ownHandler = this.successfullRequestHandlersForObjects.TryGetValue(request, out successEventHandler);
                            typeHandler = !ownHandler && this.successfullRequestHandlers.TryGetValue(request.GetType(), out successEventHandler);
                        }
                        if (ownHandler)
                        {
                            if (successEventHandler != null)
                            {
                                successEventHandler(new SuccessfulRequestResponse(request, result));
                            }
                        }
                        else if (typeHandler)
                        {
                            successEventHandler(new SuccessfulRequestResponse(request, result));
                        }
                    }
                    catch (Exception ex)
                    {
                        FailedRequestEventHandler failureEventHandler;
                        bool ownHandler, typeHandler;
                        lock (this.requestsLock)
                        {
                            ownHandler = this.failedRequestHandlersForObjects.TryGetValue(request, out failureEventHandler);
                            typeHandler = !ownHandler && this.failedRequestHandlers.TryGetValue(request.GetType(), out failureEventHandler);
                        }
                        if (ownHandler)
                        {
                            if (failureEventHandler != null)
                            {
                                failureEventHandler(new FailedRequestResponse(request, ex));
                            }
                        }
                        else if (typeHandler)
                        {
                            failureEventHandler(new FailedRequestResponse(request, ex));
                        }
                    }
                    lock (this.requestsLock)
                    {
                        this.successfullRequestHandlersForObjects.Remove(request);
                        this.failedRequestHandlersForObjects.Remove(request);
                        count = this.requests.Count;
                    }
                }
            }
        }

        public void Stop()
        {
            lock (this.requestsLock)
            {
                this.stop = true;
                Monitor.PulseAll(this.requestsLock);
            }
        }
    }
}

namespace CommonUtilities
{
    public class MathUtilities
    {
        public static int? Max(int? i1, int? i2)
        {
            if (i1.HasValue && i2.HasValue)
            {
                return (i1 > i2) ? i1 : i2;
            }
            if (i1.HasValue)
            {
                return i1;
            }
            return i2;
        }
    }
}


namespace CommonUtilities.TwitterAPI
{

    public class OAuthDataCollection
    {
        private IDictionary<string, OAuthUserData> users;

        public OAuthDataCollection()
        {
            this.users = new Dictionary<string, OAuthUserData>();
        }

        public OAuthUserData GetUser(string screenName)
        {
            try
            {
                return this.users[screenName];
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        public void AddUser(OAuthUserData user)
        {
            this.users[user.ScreenName] = user;
        }

        public bool RemoveUser(string screenName)
        {
            return this.users.Remove(screenName);
        }

        public IList<OAuthUserData> GetUserList()
        {
            IList<OAuthUserData> list = new List<OAuthUserData>();
            foreach (KeyValuePair<string, OAuthUserData> user in this.users)
                list.Add(user.Value);
            return list;
        }

        public static void Write(OAuthDataCollection oauthData, Stream outputStream)
        {
            if (!outputStream.CanWrite)
            {
                throw new IOException("Cannot write into the Stream");
            }
            XmlTextWriter xmlTextWriter = new XmlTextWriter(outputStream, Encoding.UTF8);
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteStartElement("OAuthData");
            IList<OAuthUserData> userList = oauthData.GetUserList();
            foreach (OAuthUserData oAuthUserData in userList)
            {
                xmlTextWriter.WriteStartElement("User");
                xmlTextWriter.WriteStartElement("ScreenName");
                xmlTextWriter.WriteString(oAuthUserData.ScreenName);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteStartElement("Token");
                xmlTextWriter.WriteString(Cypher.EncryptString(oAuthUserData.Token));
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteStartElement("TokenSecret");
                xmlTextWriter.WriteString(Cypher.EncryptString(oAuthUserData.TokenSecret));
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
            }
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndDocument();
            xmlTextWriter.Flush();
        }

        public static OAuthDataCollection Read(Stream inputStream)
        {
            if (!inputStream.CanRead)
            {
                throw new IOException("Cannot read from the Stream");
            }
            OAuthDataCollection oAuthDataCollection = new OAuthDataCollection();
            using (XmlTextReader xmlTextReader = new XmlTextReader(inputStream))
            {
                xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
                xmlTextReader.XmlResolver = null;
                while (xmlTextReader.Read())
                {
                    if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.Name.Equals("User"))
                    {
                        string screenName = null;
                        string token = null;
                        string tokenSecret = null;
                        while (xmlTextReader.NodeType != XmlNodeType.EndElement || !xmlTextReader.Name.Equals("User"))
                        {
                            xmlTextReader.Read();
                            if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.Name.Equals("ScreenName"))
                            {
                                xmlTextReader.Read();
                                screenName = xmlTextReader.Value;
                            }
                            else if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.Name.Equals("Token"))
                            {
                                xmlTextReader.Read();
                                token = Cypher.DecryptString(xmlTextReader.Value);
                            }
                            else if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.Name.Equals("TokenSecret"))
                            {
                                xmlTextReader.Read();
                                tokenSecret = Cypher.DecryptString(xmlTextReader.Value);
                            }
                        }
                        if (screenName != null && token != null && tokenSecret != null)
                        {
                            oAuthDataCollection.AddUser(new OAuthUserData(screenName, token, tokenSecret));
                        }
                    }
                }
                return oAuthDataCollection;
            }
        }
    }
}

namespace CommonUtilities.TwitterAPI
{
    public class OAuthUserData
    {
        private string screenName;
        private string token;
        private string tokenSecret;

        public string ScreenName
        {
            get { return this.screenName; }
            set { this.screenName = value; }
        }

        public string Token
        {
            get { return this.token; }
            set { this.token = value; }
        }

        public string TokenSecret
        {
            get { return this.tokenSecret; }
            set { this.tokenSecret = value; }
        }

        private OAuthUserData()
        {
        }

        public OAuthUserData(string screenName, string token, string tokenSecret)
        {
            this.ScreenName = screenName;
            this.Token = token;
            this.TokenSecret = tokenSecret;
        }

        public override string ToString()
        {
            return this.ScreenName;
        }
    }
}


namespace CommonUtilities.TwitterAPI.JsonDataContracts
{
    [DataContract]
    public class SearchAPITweet : ITweetProvider
    {
        private string text;
        private StandardUserDataContract user;
        private string id;
        private string createdAt;

        [DataMember(Name = "text")]
        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        [DataMember(Name = "user")]
        public StandardUserDataContract User
        {
            get { return this.user; }
            set { this.user = value; }
        }

        [DataMember(Name = "id_str")]
        public string ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        [DataMember(Name = "created_at")]
        public string CreatedAt
        {
            get { return this.createdAt; }
            set { this.createdAt = value; }
        }

        private SearchAPITweet()
        {
        }

        public Tweet GetTweet()
        {
            Tweet tweet = new Tweet();
            tweet.ID = this.ID;
            tweet.Text = this.Text;
            tweet.User = this.User.GetUser();
            if (this.CreatedAt != null)
            {
                tweet.CreatedAt = DateTime.SpecifyKind(DateTime.ParseExact(this.CreatedAt, "ddd MMM dd HH:mm:ss +0000 yyyy", CultureInfo.InvariantCulture), DateTimeKind.Utc);
            }
            return tweet;
        }
    }
}


namespace CommonUtilities.UI
{
    public class AdvancedTextBox : TextBox
    {
        private const int WM_PASTE = 770;
        private const int WM_COPY = 769;
        private const int WM_CUT = 768;

        public event ClipboardEventHandler CopyEvent;
        public event ClipboardEventHandler CutEvent;
        public event ClipboardEventHandler PasteEvent;

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_CUT)
            {
                if (this.CutEvent == null)
                {
                    return;
                }

                this.CutEvent(this, new ClipboardEventArgs(this.SelectedText));
            }
            else if (m.Msg == WM_COPY)
            {
                if (this.CopyEvent == null)
                {
                    return;
                }

                this.CopyEvent(this, new ClipboardEventArgs(this.SelectedText));
            }
            else
            {
                if (m.Msg != WM_PASTE || this.PasteEvent == null)
                {
                    return;
                }

                this.PasteEvent(this, new ClipboardEventArgs(Clipboard.GetText()));
            }
        }

        public delegate void ClipboardEventHandler(object sender, ClipboardEventArgs e);
    }
}

namespace CommonUtilities.UI
{
    public class ClipboardEventArgs : EventArgs
    {
        private string clipboardText;

        public string ClipboardText
        {
            get { return this.clipboardText; }
            set { this.clipboardText = value; }
        }

        public ClipboardEventArgs(string clipboardText)
        {
            this.ClipboardText = clipboardText;
        }
    }
}


namespace CommonUtilities.TwitterAPI
{
    public class TwitterStreamingController : IDisposable
    {
        private HttpWebRequest request;
        private HttpWebResponse response;
        private StreamReader responseReader;
        private int waitTime;
        private string consumerKey;
        private string consumerSecret;
        private string token;
        private string tokenSecret;
        private string apiURL;
        private IDictionary<string, string> parameters;
        private bool streamingStarted;

        public TwitterStreamingController(string consumerKey, string consumerSecret, string token, string tokenSecret, string apiURL, IDictionary<string, string> parameters)
        {
            this.consumerKey = consumerKey;
            this.consumerSecret = consumerSecret;
            this.token = token;
            this.tokenSecret = tokenSecret;
            this.apiURL = apiURL;
            this.parameters = parameters;
        }

        ~TwitterStreamingController()
        {
            this.CloseConnections();
        }

        public string ReadLine()
        {
            try
            {
                if (!this.streamingStarted)
                {
                    this.request = this.BuildRequest();
                    this.response = (HttpWebResponse)this.request.GetResponse();
                    this.responseReader = new StreamReader(this.response.GetResponseStream(), Encoding.UTF8);
                    this.streamingStarted = true;
                }
                string line = this.responseReader.ReadLine();
                if (line == null)
                {
                    throw new WebException("There was an unknown problem on Twitter's server");
                }
                this.waitTime = 0;
                return line;
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    if (this.waitTime < 10000)
                    {
                        this.waitTime = 10000;
                    }
                    else if (this.waitTime < 240000)
                    {
                        this.waitTime *= 2;
                    }
                }
                else
                {
                    if (this.waitTime < 16000)
                    {
                        this.waitTime += 250;
                    }
                }
                this.CloseConnections();
                throw new CommonUtilities.Exceptions.StreamingMustWaitException(this.waitTime, "There was an error accessing the streaming API", ex);
            }
            catch (Exception)
            {
                this.waitTime = 0;
                this.CloseConnections();
                throw;
            }
        }

        public void Wait()
        {
            Thread.Sleep(this.waitTime);
        }

        public void Close()
        {
            this.CloseConnections();
        }

        private HttpWebRequest BuildRequest()
        {
            string url = this.apiURL;
            if (this.parameters.Count != 0)
            {
                url = url + "?";
            }
            foreach (KeyValuePair<string, string> parameter in this.parameters)
                url = url + parameter.Key + "=" + HttpUtilities.UpperCaseUrlEncode(parameter.Value) + "&";
            if (this.parameters.Count != 0)
            {
                url = url.Substring(0, url.Length - 1);
            }
            OAuth.Manager manager = HttpUtilities.InitializeTwitterOAuthManager(this.consumerKey, this.consumerSecret, this.token, this.tokenSecret);
            string authorizationHeader = manager.GenerateAuthzHeader(url, "POST");
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Headers.Add("Authorization", authorizationHeader);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentLength = 0;
            return httpWebRequest;
        }

        private void CloseConnections()
        {
            if (this.responseReader != null)
            {
                this.responseReader.Close();
                this.responseReader = null;
            }
            if (this.response != null)
            {
                this.response.Close();
                this.response = null;
            }
            if (this.request != null)
            {
                this.request.Abort();
                this.request = null;
            }
            this.streamingStarted = false;
        }

        public void Dispose()
        {
            this.CloseConnections();
        }
    }
}

namespace Presentweets.Exceptions
{
    public class BitLyRateLimitException : BitLyException
    {
        public BitLyRateLimitException()
            : base(CommonUtilities.Properties.Resources.BIT_LY_API_LIMIT_EXCEEDED) { }
    }
}


namespace CommonUtilities.Properties
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CommonUtilities.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string API_KEY
        {
            get
            {
                return ResourceManager.GetString("API_KEY", resourceCulture);
            }
        }

        internal static string BIT_LY_API_LIMIT_EXCEEDED
        {
            get
            {
                return ResourceManager.GetString("BIT_LY_API_LIMIT_EXCEEDED", resourceCulture);
            }
        }

        internal static string BIT_LY_INVALID_AUTHENTICATION_CREDENTIALS
        {
            get
            {
                return ResourceManager.GetString("BIT_LY_INVALID_AUTHENTICATION_CREDENTIALS", resourceCulture);
            }
        }

        internal static string BIT_LY_UNKNOWN_ERROR
        {
            get
            {
                return ResourceManager.GetString("BIT_LY_UNKNOWN_ERROR", resourceCulture);
            }
        }

        internal static string COULD_NOT_GET_USER
        {
            get
            {
                return ResourceManager.GetString("COULD_NOT_GET_USER", resourceCulture);
            }
        }

        internal static string COULD_NOT_SHORTEN_LINK
        {
            get
            {
                return ResourceManager.GetString("COULD_NOT_SHORTEN_LINK", resourceCulture);
            }
        }

        internal static string COULD_NOT_UPDATE_STATUS
        {
            get
            {
                return ResourceManager.GetString("COULD_NOT_UPDATE_STATUS", resourceCulture);
            }
        }

        internal static string DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("DESCRIPTION", resourceCulture);
            }
        }

        internal static string ERROR
        {
            get
            {
                return ResourceManager.GetString("ERROR", resourceCulture);
            }
        }

        internal static string HTTP_STATUS_CODE
        {
            get
            {
                return ResourceManager.GetString("HTTP_STATUS_CODE", resourceCulture);
            }
        }

        internal static string NO_SHORTENED_URL_IN_XML_RESPONSE
        {
            get
            {
                return ResourceManager.GetString("NO_SHORTENED_URL_IN_XML_RESPONSE", resourceCulture);
            }
        }

        internal static string RESPONSE
        {
            get
            {
                return ResourceManager.GetString("RESPONSE", resourceCulture);
            }
        }

        internal static string TOKEN
        {
            get
            {
                return ResourceManager.GetString("TOKEN", resourceCulture);
            }
        }

        internal static string TOKEN_SECRET
        {
            get
            {
                return ResourceManager.GetString("TOKEN_SECRET", resourceCulture);
            }
        }

        internal static string TWEET_TEXT_LONGER_THAN_140
        {
            get
            {
                return ResourceManager.GetString("TWEET_TEXT_LONGER_THAN_140", resourceCulture);
            }
        }

        internal static string TWITTER_FORBIDDEN
        {
            get
            {
                return ResourceManager.GetString("TWITTER_FORBIDDEN", resourceCulture);
            }
        }

        internal static string TWITTER_INVALID_AUTHENTICATION_CREDENTIALS
        {
            get
            {
                return ResourceManager.GetString("TWITTER_INVALID_AUTHENTICATION_CREDENTIALS", resourceCulture);
            }
        }

        internal static string TWITTER_RATE_LIMIT
        {
            get
            {
                return ResourceManager.GetString("TWITTER_RATE_LIMIT", resourceCulture);
            }
        }

        internal static string USERNAME
        {
            get
            {
                return ResourceManager.GetString("USERNAME", resourceCulture);
            }
        }
    }
}
