namespace Galvitix.Core.Providers.DeviantArt
{
    /// <summary>
    /// The order of the results.
    /// </summary>
    public enum DeviantArtSortBy
    {
        Popular,
        Newest
    }
}
