/*
 * Sets up the image cache for thumbnails: the size limit is on at 150 MB, with at most 1000 items,
 * and the file and folder paths come from FileUtil and FolderUtil.
 */
using Galvitix.Core.Utils;

namespace Galvitix.Core.Cache
{
    class ThumbnailCacheManager : CacheManager
    {
        protected override bool LimitSize { get { return true; } }
        protected override int MaxSize { get { return 150; }  }
        protected override int MaxItems { get { return 1000; } }
        protected override string SerializerFile { get { return FileUtil.ThumbnailCacheFile; } }
        protected override string CacheFolder { get { return FolderUtil.ThumbnailCacheFolder; } }
    }
}
