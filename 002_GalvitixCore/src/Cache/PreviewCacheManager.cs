/*
 * Sets up the general CacheManager for preview images. Whether size is limited, and the maximum
 * size, are read from general app settings on each access. The file and folder paths come from
 * FileUtil and FolderUtil.
 */
using Galvitix.Core.Search;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Cache
{
    internal class PreviewCacheManager : CacheManager
    {
        protected override bool LimitSize
        {
            get { return AppSettings.General.LimitCacheSize; }
        }

        protected override int MaxSize
        {
            get { return AppSettings.General.CacheSize; }
        }

        protected override int MaxItems
        {
            // A fixed item cap, unlike MaxSize, which follows the settings.
            get { return 1000; }
        }

        protected override string SerializerFile
        {
            get { return FileUtil.PreviewCacheFile; }
        }

        protected override string CacheFolder
        {
            get { return FolderUtil.PreviewCacheFolder; }
        }
    }
}
