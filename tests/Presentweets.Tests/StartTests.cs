/*
 * Drives the add-in through scripted presentations and checks what it posts and what it writes
 * into slide notes. Each test builds an Application whose Presentation has one notes string per
 * slide, runs ThisAddIn.Startup on it, and then moves through or selects slides. The posting tests
 * read the results back through a TwitterStreamingController on the server's filter endpoint, and
 * they stop reading only when a known final status arrives. The MainController collection keeps
 * these tests from running in parallel with other tests that use the same MainController.Instance.
 */
using System.Collections.Generic;
using System.Threading;
using CommonUtilities;
using CommonUtilities.TwitterAPI;
using CommonUtilities.TwitterAPI.JsonDataContracts;
using Microsoft.Office.Interop.PowerPoint;
using Presentweets.Properties;
using Xunit;

namespace Presentweets.Tests
{
    [Collection("MainController")]
    public class StartTests
    {
        private readonly StandInFixture standIn;

        public StartTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Each string becomes one slide's notes, in the order given, so StartAddIn("First",
        /// "Second") yields two slides.
        /// </summary>
        private static Application StartAddIn(params string[] notes)
        {
            Application application = new Application { ActivePresentation = new Presentation(notes) };
            new ThisAddIn().Startup(application);
            return application;
        }

        private static string Notes(Application application, int slide)
        {
            // The notes text is read from the second shape of the notes page, and slide is
            // 1-based: slide 1 of StartAddIn("First", "Second") gives "First".
            return application.ActivePresentation.Slides[slide].NotesPage.Shapes[2].TextFrame.TextRange.Text;
        }

        [Fact]
        public void SlideshowPostsTheAnnouncementAndEachBlockOnceWithTheEndText()
        {
            OAuthUserData user = standIn.SignIn("erin");
            MainController.Instance.GlobalConfiguration.Enabled = true;
            MainController.Instance.GlobalConfiguration.EndString = "#talk";
            // The first slide holds one block, the second holds two blocks on separate lines and
            // the third holds none, so three block texts are expected.
            Application application = StartAddIn("Intro [twitter]Welcome[/twitter]", "[twitter]First point[/twitter]\n[twitter]Second point[/twitter]", "No blocks");

            // The moves run through slides 1, 2, 1, 2 and 3, so slides 1 and 2 are each shown
            // twice, but the final assertion expects each block to be posted only once.
            application.StartSlideShow(1);
            application.NextSlide();
            application.PreviousSlide();
            application.NextSlide();
            application.NextSlide();
            application.EndSlideShow();
            // This status, posted outside the slideshow, marks where reading stops, and it also
            // gets the end text.
            MainController.Instance.UploadTweet("Done");

            List<string> posted = new List<string>();
            using (TwitterStreamingController stream = new TwitterStreamingController(OAuthCredentials.CONSUMER_KEY, OAuthCredentials.CONSUMER_SECRET, user.Token, user.TokenSecret,
                standIn.BaseAddress + "/1.1/statuses/filter.json", new Dictionary<string, string>()))
                while (!posted.Contains("Done #talk"))
                {
                    Tweet tweet = Tweet.ReadFromJSON(stream.ReadLine(), typeof(StandardTweetDataContract));
                    // Statuses from users signed in by other tests are on the same server, so only
                    // this user's statuses are kept.
                    if (tweet.User.ScreenName == "erin")
                        posted.Add(tweet.Text);
                }

            Assert.StartsWith(Resources.PRESENTATION_BEING_TWEETED_BY + " (", posted[0]);
            // GetRange(1, Count - 1) drops the announcement: with five posts it compares the items
            // at indexes 1 to 4.
            Assert.Equal(new[] { "Welcome #talk", "First point #talk", "Second point #talk", "Done #talk" }, posted.GetRange(1, posted.Count - 1));
        }

        [Fact]
        public void AFailedAnnouncementIsSentAgainOnceOnly()
        {
            OAuthUserData user = standIn.SignIn("fran");
            MainController.Instance.GlobalConfiguration.Enabled = true;
            Application application = StartAddIn("No blocks");

            // The server is stopped before the slideshow starts, so the announcement made at the
            // start of the slideshow cannot be sent.
            standIn.Stop();
            application.StartSlideShow(1);
            application.EndSlideShow();
            // The one-second pauses on either side of the restart leave time for the add-in to
            // notice the failure and send again.
            Thread.Sleep(1000);
            standIn.Restart();
            Thread.Sleep(1000);
            MainController.Instance.UploadTweet("Back online");

            List<string> posted = new List<string>();
            using (TwitterStreamingController stream = new TwitterStreamingController(OAuthCredentials.CONSUMER_KEY, OAuthCredentials.CONSUMER_SECRET, user.Token, user.TokenSecret,
                standIn.BaseAddress + "/1.1/statuses/filter.json", new Dictionary<string, string>()))
                while (posted.Count == 0 || !posted[posted.Count - 1].StartsWith("Back online"))
                    posted.Add(Tweet.ReadFromJSON(stream.ReadLine(), typeof(StandardTweetDataContract)).Text);

            Assert.Single(posted);
        }

        [Fact]
        public void InsertTweetAppendsABlockToTheSelectedSlidesNotes()
        {
            Application application = StartAddIn("First", "Second");

            // InsertTweet acts on the selected slide, so the first slide's notes must stay as they
            // were.
            application.SelectSlide(2);
            MainController.Instance.InsertTweet("See you at the demo");

            Assert.Equal("First", Notes(application, 1));
            // The block is added on a new line after the existing notes, wrapped in [twitter] and
            // [/twitter].
            Assert.Equal("Second\n[twitter]See you at the demo[/twitter]", Notes(application, 2));
        }
    }
}
