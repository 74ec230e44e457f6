namespace CommonUtilities.TwitterAPI.JsonDataContracts
{
    /// <summary>
    /// A JSON data contract that can be turned into a <see cref="Tweet"/>.
    /// </summary>
    public interface ITweetProvider
    {
        Tweet GetTweet();
    }
}
