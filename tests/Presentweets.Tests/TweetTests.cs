/*
 * Checks that Tweet.ReadFromJSON reads the same status under both data contracts and throws
 * ArgumentException on malformed JSON, on a status without a user, and on a type that is not a
 * tweet contract.
 */
using System;
using CommonUtilities.TwitterAPI;
using CommonUtilities.TwitterAPI.JsonDataContracts;
using Xunit;

namespace Presentweets.Tests
{
    public class TweetTests
    {
        /// <summary>
        /// The text holds one extra level of HTML escaping: "&amp;amp;lt;" must come out as
        /// "&amp;lt;" and not "&lt;", so it is decoded only once.
        /// </summary>
        private const string Json = "{\"text\":\"a &lt;b&gt; &amp;lt;\",\"id_str\":\"42\",\"created_at\":\"Wed Aug 27 13:08:45 +0000 2008\","
            + "\"user\":{\"id_str\":\"7\",\"screen_name\":\"ann\",\"name\":\"Ann\"}}";

        [Theory]
        [InlineData(typeof(StandardTweetDataContract))]
        [InlineData(typeof(SearchAPITweet))]
        public void ReadsBothContracts(Type contract)
        {
            Tweet tweet = Tweet.ReadFromJSON(Json, contract);
            Assert.Equal("42", tweet.ID);
            Assert.Equal("a <b> &lt;", tweet.Text);
            Assert.Equal("ann", tweet.User.ScreenName);
            Assert.Equal(new DateTime(2008, 8, 27, 13, 8, 45, DateTimeKind.Utc), tweet.CreatedAt);
            // The Kind is checked on its own because DateTime equality compares ticks only and
            // would pass even for a Local or Unspecified value.
            Assert.Equal(DateTimeKind.Utc, tweet.CreatedAt.Kind);
        }

        [Fact]
        public void RefusesBadJsonAndContracts()
        {
            Assert.Throws<ArgumentException>(() => Tweet.ReadFromJSON("{\"text\":", typeof(StandardTweetDataContract)));
            // The missing user makes reading fail inside, and that failure is kept as the
            // InnerException.
            Assert.NotNull(Assert.Throws<ArgumentException>(() => Tweet.ReadFromJSON("{\"text\":\"no user\"}", typeof(StandardTweetDataContract))).InnerException);
            Assert.Throws<ArgumentException>(() => Tweet.ReadFromJSON(Json, typeof(string)));
        }
    }
}
