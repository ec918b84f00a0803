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
                case CacheType.Preview:
                    return m_previewCacheManager;
                case CacheType.Thumbnail:
                    return m_thumbnailCacheManager;
                default:
                    return null;
            }
        }
    }
}
