namespace Galvitix.Core.Pictures
{
    /// <summary>
    /// The views that show a thumbnail; its bitmap is kept while any of them uses it.
    /// </summary>
    public enum ThumbnailContext
    {
        Search,
        Lightbox
    }
}
