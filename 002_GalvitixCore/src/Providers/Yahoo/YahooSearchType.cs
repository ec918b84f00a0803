namespace Galvitix.Core.Providers.Yahoo
{
    /// <summary>
    /// Whether a result has all of the query's words, any of them, or the phrase.
    /// </summary>
    public enum YahooSearchType
    {
        All,
        Any,
        Phrase
    }
}
