/*
 * Maps each value of the Image enum to a WPF pack URI of a resource embedded in an assembly, and
 * turns those URIs into BitmapImage objects. The table is built once in the static constructor and
 * only read afterwards. GetImage never returns null: a value with no entry, or one whose bitmap
 * construction throws, yields a blank BitmapImage instead, after the error is logged in the second
 * case. GetUri returns the stored URI, or null when the value has no entry.
 */
namespace Galvitix.Core.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Resources;
    using System.Windows.Media.Imaging;

    using Galvitix.Core.Logging;

    internal static class ImageUtil
    {
        /// <summary>
        /// Keys are Image enum values, each added once below; a duplicate would make Dictionary.Add
        /// throw and fail the type initializer.
        /// </summary>
        private static readonly Dictionary<Image, Uri> m_imageUris;

        static ImageUtil()
        {
            m_imageUris = new Dictionary<Image, Uri>();

            m_imageUris.Add(Image.ThumbnailFailedLoading, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/SearchControl/ThumbnailFailedLoading.gif"));
            m_imageUris.Add(Image.ImageFailedLoading, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/FailedDownloadingImage.png"));
            m_imageUris.Add(Image.InFavorites, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/InFavorites.png"));
            m_imageUris.Add(Image.NotInFavorites, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/NotInFavorites.png"));
            m_imageUris.Add(Image.InLightbox, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/InLightbox.png"));
            m_imageUris.Add(Image.NotInLightbox, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/NotInLightbox.png"));
            m_imageUris.Add(Image.ShowDetails, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/ShowDetails.png"));
            m_imageUris.Add(Image.HideDetails, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/HideDetails.png"));
            m_imageUris.Add(Image.Icon, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/App.ico"));
            m_imageUris.Add(Image.GettyImages, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/GettyImages.png"));
            m_imageUris.Add(Image.Corbis, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/Corbis.png"));
            m_imageUris.Add(Image.GettyImagesLogo, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/GettyImagesLogo.png"));
            m_imageUris.Add(Image.CorbisLogo, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/CorbisLogo.png"));
            m_imageUris.Add(Image.Stretch, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/Stretch.png"));
            m_imageUris.Add(Image.Unstretch, new Uri("pack://application:,,,/Dalmevo.Core;component/Client/Resources/Images/PreviewControl/Unstretch.png"));
        }

        public static BitmapImage GetImage(Image image, bool freezeImage)
        {
            if (m_imageUris.ContainsKey(image))
            {
                try
                {
                    // Any exception thrown while constructing the bitmap is logged below, and the
                    // method then falls through to the blank image.
                    BitmapImage retVal = new BitmapImage(m_imageUris[image]);

                    if (freezeImage)
                    {
                        // Freezing makes the bitmap read-only so it can be used from other
                        // threads; unfrozen, it stays tied to the creating thread's dispatcher.
                        retVal.Freeze();
                    }

                    return retVal;
                }
                catch (Exception exception)
                {
                    if (Log.Error())
                    {
                        Log.Error(string.Format("Exception caught while trying to get BitmapImage for '{0}'", EnumUtil.EnumToString(image)), exception);
                    }
                }
            }
            
            // Reached for an unknown value or after a caught exception; the blank image is frozen
            // under the same flag, so callers get the same kind of object either way.
            BitmapImage emptyImage = new BitmapImage();
            
            if (freezeImage)
            {
                emptyImage.Freeze();
            }

            return emptyImage;
        }

        public static Uri GetUri(Image image)
        {
            if (!m_imageUris.ContainsKey(image))
            {
                // Returns null rather than throwing, so callers must check the result.
                return null;
            }

            return m_imageUris[image];
        }
    }
}
