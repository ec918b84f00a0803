/*
 * Hands out the process-wide cache manager for a given CacheType. The static constructor builds
 * one preview manager and one thumbnail manager up front, so every caller asking for the same type
 * gets the same shared instance.
 */
namespace Galvitix.Core.Cache
{
    internal class CacheFactory
    {
        private static readonly PreviewCacheManager m_previewCacheManager;
        private static readonly ThumbnailCacheManager m_thumbnailCacheManager;

        static CacheFactory()
        {
            m_previewCacheManager = new PreviewCacheManager();
            m_thumbnailCacheManager = new ThumbnailCacheManager();
            
        }

        public static CacheManager GetInstance(CacheType type)
        {
            switch (type)
            {
                // Full-size pictures share the preview cache, which is also where PictureSize
                // reports their finished downloads.
                case CacheType.Preview:
                case CacheType.Original:
                    return m_previewCacheManager;
                case CacheType.Thumbnail:
                    return m_thumbnailCacheManager;
                // Any other type gets null, so callers must check the result before use.
                default:
                    return null;
            }
        }
    }
}
