namespace Galvitix.Core.Providers.Fotolia.Impl
{
    /// <summary>
    /// The order of the results.
    /// </summary>
    internal enum FotoliaOrder
    {
        Relevance,
        Price,
        Creation,
        Views,
        Downloads
    }
}
