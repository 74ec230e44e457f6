/*
 * Runs the add-in's web calls against a WebStandIn.Server on the local port set in App.config:
 * OAuth sign-in by PIN, posting statuses, fetching avatars, streaming, and bit.ly shortening. The
 * test classes get a StandInFixture through their constructors and share its one server. Restart
 * replaces that server, so statuses it stored are lost, but tokens signed with the same consumer
 * credentials still work. SignIn follows the browser path: the fixture's BROWSER script appends
 * every address the add-in opens to a temp file, and SignIn polls that file for its request token.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using CommonUtilities;
using CommonUtilities.Exceptions;
using CommonUtilities.RequestManager;
using CommonUtilities.TwitterAPI;
using CommonUtilities.TwitterAPI.JsonDataContracts;
using Presentweets.Exceptions;
using Presentweets.Properties;
using Xunit;

namespace Presentweets.Tests
{
    /// <summary>
    /// Starts the Twitter and bit.ly stand-in on the port App.config names, and gives xdg-open a
    /// browser that writes the address it is asked to open into a file.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        /// <summary>
        /// The port of this address is where the server listens, and the stream URLs are built on
        /// it.
        /// </summary>
        public readonly string BaseAddress = ConfigurationManager.AppSettings["twitter.com"];
        /// <summary>
        /// This is a fresh temp path, and the browser script appends one line to it for each
        /// address it is asked to open.
        /// </summary>
        public readonly string OpenedAddresses = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private WebStandIn.Server server;

        public StandInFixture()
        {
            this.Restart();
            string browser = OpenedAddresses + ".sh";
            // The script appends its first argument rather than overwriting the file, so addresses
            // from earlier sign-ins stay; SignIn picks the line that holds its own token.
            File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" >> " + OpenedAddresses + "\n");
            // Waiting for chmod makes the script executable before any sign-in can open a browser.
            Process.Start("chmod", "+x " + browser).WaitForExit();
            // The variable is set on this process, so programs it starts later inherit it.
            Environment.SetEnvironmentVariable("BROWSER", browser);
        }

        public void Dispose()
        {
            this.server.Dispose();
        }

        /// <summary>
        /// Stops the stand-in, if it runs, and starts a new one, which knows nothing of the old.
        /// </summary>
        public void Restart()
        {
            // The server is null on the first call, which comes from the constructor.
            if (this.server != null)
                this.server.Dispose();
            // These are the bit.ly logins and their keys; "busy" is the account the rate-limit
            // test uses.
            Dictionary<string, string> bitLyAccounts = new Dictionary<string, string> { { "presenter", "R_presenter" }, { "busy", "R_busy" } };
            this.server = new WebStandIn.Server(new Uri(BaseAddress).Port, OAuthCredentials.CONSUMER_KEY, OAuthCredentials.CONSUMER_SECRET, bitLyAccounts, 2);
            this.server.Start();
        }

        /// <summary>
        /// Stops the stand-in, so that calls to it are refused until Restart.
        /// </summary>
        public void Stop()
        {
            this.server.Dispose();
        }

        /// <summary>
        /// Signs screenName in the way the preferences window does, typing the name and reading
        /// the PIN on the page the add-in opened in the browser.
        /// </summary>
        public OAuthUserData SignIn(string screenName)
        {
            CommonUtilities.OAuth.Manager manager = MainController.Instance.StartOAuthAuthentication();
            string opened = null;
            // The file is polled up to 100 times at 100 ms, about ten seconds, until it holds this
            // manager's token; if the token never appears, the next line fails.
            for (int i = 0; i < 100 && (opened == null || !opened.Contains(manager["token"])); i++, Thread.Sleep(100))
                opened = File.Exists(OpenedAddresses) ? File.ReadAllText(OpenedAddresses) : null;
            // Adding screen_name to the opened address takes the place of the name typed in the
            // preferences window.
            string page = new WebClient().DownloadString(opened.Split('\n').First(line => line.Contains(manager["token"])) + "&screen_name=" + screenName);
            // The regex captures the digits between "PIN: <b>" and "</b>"; if there is no match,
            // Groups[1].Value is the empty string.
            MainController.Instance.ProcessPINAndFinishAuthentication(manager, Regex.Match(page, "PIN: <b>(\\d+)</b>").Groups[1].Value);
            return MainController.Instance.AuthenticatedUsers.GetUser(screenName).OAuthData;
        }
    }

    /// <summary>
    /// This class shares the MainController collection with StartTests, so the two never use
    /// MainController.Instance at the same time.
    /// </summary>
    [Collection("MainController")]
    public class WebServicesTests
    {
        private readonly StandInFixture standIn;

        public WebServicesTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Builds a client that signs requests with the add-in's consumer credentials and the
        /// user's token.
        /// </summary>
        private static TwitterAPI API(OAuthUserData user)
        {
            return new TwitterAPI(OAuthCredentials.CONSUMER_KEY, OAuthCredentials.CONSUMER_SECRET, user.Token, user.TokenSecret);
        }

        [Fact]
        public void SigningInByPinSavesTheAccountEncryptedAndItStillPostsAfterARestart()
        {
            CommonUtilities.OAuth.Manager refused = MainController.Instance.StartOAuthAuthentication();
            // A started authentication given a PIN the server rejects ends in WebException.
            Assert.Throws<WebException>(() => MainController.Instance.ProcessPINAndFinishAuthentication(refused, "0000000x"));

            OAuthUserData user = standIn.SignIn("alice");

            Assert.Equal("alice", MainController.Instance.CurrentlyLoggedInUser);
            string saved = File.ReadAllText(MainController.AuthenticationDataFile);
            // The token must not appear as plain text in the saved file, yet reading the file back
            // through AuthenticatedUsers.Read must restore the secret.
            Assert.DoesNotContain(user.Token, saved);
            OAuthUserData read;
            using (Stream file = File.OpenRead(MainController.AuthenticationDataFile))
                read = AuthenticatedUsers.Read(file).GetUser("alice").OAuthData;
            Assert.Equal(user.TokenSecret, read.TokenSecret);

            // The restarted server has no stored state, so this checks that the tokens read from
            // the file are still enough to post.
            standIn.Restart();
            Assert.Equal("alice", API(read).UpdateStatus("Still signed in").User.ScreenName);
        }

        [Fact]
        public void UpdateStatusPostsAndRefusesDuplicatesTooLongTextsAndBadSignatures()
        {
            OAuthUserData user = standIn.SignIn("bob");

            Tweet tweet = API(user).UpdateStatus("Slide 1: hello & welcome");
            Assert.Equal("Slide 1: hello & welcome", tweet.Text);
            Assert.Equal("bob", tweet.User.ScreenName);

            // The same text a second time is refused, as are 141 characters; a wrong consumer
            // secret gives an invalid-authentication error instead.
            Assert.Throws<TwitterForbiddenException>(() => API(user).UpdateStatus("Slide 1: hello & welcome"));
            Assert.Throws<TwitterForbiddenException>(() => API(user).UpdateStatus(new string('x', 141)));
            Assert.Throws<TwitterInvalidAuthenticationException>(() => new TwitterAPI(OAuthCredentials.CONSUMER_KEY, "wrong", user.Token, user.TokenSecret).UpdateStatus("Signed with the wrong secret"));
        }

        [Fact]
        public void RetrieveAvatarDownloadsTheProfileImageOfTheUser()
        {
            OAuthUserData user = standIn.SignIn("carol");

            Image avatar = (Image)new RetrieveAvatarRequest("carol", OAuthCredentials.CONSUMER_KEY, OAuthCredentials.CONSUMER_SECRET, user.Token, user.TokenSecret).Submit();

            Assert.Equal(new Size(48, 48), avatar.Size);
            // Asking for a screen name the server does not know ends in TwitterException.
            Assert.Throws<TwitterException>(() => API(user).GetUser("nobody"));
        }

        [Fact]
        public void StreamingReadLineGivesTheTrackedStatusesOnePerLine()
        {
            OAuthUserData user = standIn.SignIn("dave");
            // Only the second status contains the tracked word, and it appears with a capital
            // letter, so the first line read must be "Streaming works".
            API(user).UpdateStatus("Not about the subject");
            API(user).UpdateStatus("Streaming works");

            using (TwitterStreamingController stream = new TwitterStreamingController(OAuthCredentials.CONSUMER_KEY, OAuthCredentials.CONSUMER_SECRET, user.Token, user.TokenSecret,
                standIn.BaseAddress + "/1.1/statuses/filter.json", new Dictionary<string, string> { { "track", "streaming" } }))
            {
                Tweet tweet = Tweet.ReadFromJSON(stream.ReadLine(), typeof(StandardTweetDataContract));
                Assert.Equal("Streaming works", tweet.Text);
                Assert.Equal("dave", tweet.User.ScreenName);
            }
        }

        [Fact]
        public void ShortenURLGivesBitLyLinksAndMapsWrongKeysBadAddressesAndTheRateLimit()
        {
            string first = (string)new ShortenURLRequest("http://example.com/slides?id=1", "presenter", "R_presenter").Submit();
            string second = (string)new ShortenURLRequest("http://example.com/slides?id=2", "presenter", "R_presenter").Submit();
            Assert.StartsWith("http://bit.ly/", first);
            // Each long URL gets its own short link.
            Assert.NotEqual(first, second);

            // A wrong key and an unknown login both map to the same invalid-authentication
            // exception.
            Assert.Throws<BitLyInvalidAuthenticationException>(() => new ShortenURLRequest("http://example.com/", "presenter", "R_wrong").Submit());
            Assert.Throws<BitLyInvalidAuthenticationException>(() => new ShortenURLRequest("http://example.com/", "nobody", "R_presenter").Submit());
            Assert.Throws<BitLyUnknownErrorException>(() => new ShortenURLRequest("post:", "busy", "R_busy").Submit());
            // After the earlier calls for "busy", this call still succeeds, but the next one hits
            // the rate limit.
            new ShortenURLRequest("http://example.com/", "busy", "R_busy").Submit();
            Assert.Throws<BitLyRateLimitException>(() => new ShortenURLRequest("http://example.com/", "busy", "R_busy").Submit());

            // A short link that comes back after its long link was removed leaves the caret be.
            using (TweetInsertionForm insertion = new TweetInsertionForm())
            {
                // The search for the control by name includes nested child controls.
                TextBox text = (TextBox)insertion.Controls.Find("tweetTextBox", true)[0];
                text.Text = "Talk notes here";
                text.SelectionStart = 4;
                insertion.ReplaceURL("http://example.com/slides?id=1", first);
                Assert.Equal(4, text.SelectionStart);
            }
        }
    }
}
