namespace Galvitix.Core.Providers.Fotolia
{
    /// <summary>
    /// The order of the results.
    /// </summary>
    public enum FotoliaOrder
    {
        Relevance,
        Price,
        Creation,
        Views,
        Downloads
    }
}
