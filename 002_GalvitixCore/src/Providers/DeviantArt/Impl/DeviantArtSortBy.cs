namespace Galvitix.Core.Providers.DeviantArt.Impl
{
    /// <summary>
    /// The order of the results in the feed.
    /// </summary>
    internal enum DeviantArtSortBy
    {
        Popular,
        Newest
    }
}
