namespace Galvitix.Core.Providers.OneTwoThreeRf
{
    /// <summary>
    /// Whether a result has all of the query's keywords, or any of them.
    /// </summary>
    public enum OneTwoThreeRfKeywordMatch
    {
        All,
        Any
    }
}
