namespace Galvitix.Core.Cache
{
    /// <summary>
    /// The caches that <see cref="CacheFactory"/> hands out.
    /// </summary>
    internal enum CacheType
    {
        Preview,
        Thumbnail,
        Original
    }
}
