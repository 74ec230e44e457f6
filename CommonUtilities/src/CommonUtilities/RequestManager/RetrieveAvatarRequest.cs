/*
 * Fetches a user's picture on the request queue. It looks the screen name up through TwitterAPI
 * with the stored credentials, downloads the profile image address from that answer without
 * signing it, and decodes the bytes into an Image.
 */
using System.Drawing;
using System.IO;
using System.Net;

namespace CommonUtilities.RequestManager
{
    /// <summary>
    /// Looks a user up and downloads the profile image; the result is a <see cref="Image"/>.
    /// </summary>
    public class RetrieveAvatarRequest : TwitterRequest
    {
        public string ScreenName { get; set; }

        public RetrieveAvatarRequest(string screenName, string consumerKey, string consumerSecret, string token, string tokenSecret) : base(consumerKey, consumerSecret, token, tokenSecret)
        {
            this.ScreenName = screenName;
        }

        public override object Submit()
        {
            TwitterAPI.User user = new TwitterAPI.TwitterAPI(ConsumerKey, ConsumerSecret, Token, TokenSecret).GetUser(ScreenName);
            // The bytes are copied into a MemoryStream that is not disposed, because
            // Image.FromStream needs its stream to stay open for as long as the image is used.
            using (WebResponse response = WebRequest.Create(user.ProfileImageURL).GetResponse())
            using (Stream stream = response.GetResponseStream())
                return Image.FromStream(new MemoryStream(StreamHelper.ReadToEnd(stream)));
        }
    }
}
