namespace Galvitix.Core.Providers.Dreamstime
{
    /// <summary>
    /// Whether a result has all of the query's words, or any of them.
    /// </summary>
    public enum DreamstimeSearchMode
    {
        All,
        Any
    }
}
