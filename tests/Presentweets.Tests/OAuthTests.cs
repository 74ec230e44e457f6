/*
 * Checks the OAuth pieces against known values: a request signature from the OAuth Core 1.0 worked
 * example, the percent-encoding OAuth requires, and a round trip of the stored user list through a
 * stream that must keep secrets out of plain text.
 */
using System.IO;
using CommonUtilities;
using CommonUtilities.OAuth;
using CommonUtilities.TwitterAPI;
using Xunit;

namespace Presentweets.Tests
{
    public class OAuthTests
    {
        [Fact]
        public void SignsTheSpecificationsExample()
        {
            // OAuth Core 1.0 appendix A.5, the worked HMAC-SHA1 example.
            Manager manager = new Manager("dpf43f3p2l4k3l03", "kd94hf93k423kf44", "nnpp935s01sl7vtp", "pfkkdhi9sl3r4s00");
            // A fixed timestamp and nonce make the signature repeatable, so it can be compared
            // with the example's published value.
            string header = manager.GenerateAuthzHeader("http://photos.example.net/photos?file=vacation.jpg&size=original", "GET", null, null, "1191242096", "kllo9940pd9333jh");
            Assert.StartsWith("OAuth ", header);
            Assert.Contains("oauth_signature=\"tR3%2BTy81lMeYAr%2FFid0kMTYa%2FWM%3D\"", header);
            Assert.Contains("oauth_token=\"nnpp935s01sl7vtp\"", header);
        }

        [Fact]
        public void EncodesAsOAuthAsks()
        {
            // Unreserved characters stay as they are, while space, plus and asterisk are escaped
            // and ñ becomes its two UTF-8 bytes, all in upper-case hex.
            Assert.Equal("a-._~%20%2B%2A%C3%B1", HttpUtilities.UpperCaseUrlEncode("a-._~ +*ñ"));
        }

        [Fact]
        public void WritesAndReadsAuthenticatedUsers()
        {
            AuthenticatedUsers users = new AuthenticatedUsers();
            users.SetUserOAuthData(new OAuthUserData("ann", "token", "secret"));
            users.SetUserOAuthData(new OAuthUserData("bob", "t2", "s2"));
            Assert.True(users.RemoveUser("bob"));
            MemoryStream stream = new MemoryStream();
            AuthenticatedUsers.Write(users, stream);
            // The written bytes must not hold the token secret as readable UTF-8 text, yet reading
            // them back must restore it.
            Assert.DoesNotContain("secret", System.Text.Encoding.UTF8.GetString(stream.ToArray()));

            AuthenticatedUsers read = AuthenticatedUsers.Read(new MemoryStream(stream.ToArray()));
            Assert.Single(read.GetUserList());
            Assert.Equal("secret", read.GetUser("ann").OAuthData.TokenSecret);
            Assert.Null(read.GetUser("bob"));
        }
    }
}
