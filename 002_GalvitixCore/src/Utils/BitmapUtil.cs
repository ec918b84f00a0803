using System;
using System.Net.Cache;
using System.Windows.Media.Imaging;

namespace Galvitix.Core.Utils
{
    internal static class BitmapUtil
    {
        /// <summary>
        /// Loads the bitmap of a file fully, so the file isn't kept open, with the given cache
        /// policy.
        /// </summary>
        public static BitmapImage CreateBitmapImage(string file, RequestCacheLevel cacheLevel)
        {
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.UriCachePolicy = new RequestCachePolicy(cacheLevel);
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.UriSource = new Uri(file);
            bitmapImage.EndInit();
            return bitmapImage;
        }
    }
}
