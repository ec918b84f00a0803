namespace Galvitix.Core.Providers.DeviantArt.Impl
{
    /// <summary>
    /// The sizes a deviation comes in, in the feed.
    /// </summary>
    internal enum DeviantArtSize
    {
        Thumbnail,
        Small,
        Original
    }
}
