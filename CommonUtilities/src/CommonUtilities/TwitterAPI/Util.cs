namespace CommonUtilities.TwitterAPI
{
    public class Util
    {
        /// <summary>
        /// Undoes the HTML escaping the Twitter API applies to &amp;, &lt; and &gt; in a tweet's
        /// text. &amp;amp; goes last, so "&amp;amp;lt;" becomes "&amp;lt;" and not "&lt;".
        /// </summary>
        public static void UnescapeTwitterAPICharacters(Tweet tweet)
        {
            if (tweet.Text != null)
                tweet.Text = tweet.Text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
        }
    }
}
