namespace Galvitix.Core.Providers.Dreamstime.Impl
{
    /// <summary>
    /// Whether a result has all of the query's words, or any of them.
    /// </summary>
    internal enum DreamstimeSearchMode
    {
        All,
        Any
    }
}
