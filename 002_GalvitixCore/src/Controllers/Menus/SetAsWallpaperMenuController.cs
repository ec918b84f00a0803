/*
 * Opens a wallpaper menu for a picture at a chosen size and, when the menu reports a wallpaper
 * style, makes that size's downloaded file the desktop wallpaper. Open stores the picture and size
 * that the later choice uses, and a choice made with no picture, no entry for the size or an
 * undownloaded file does nothing. Files of non-local pictures are first copied into the local
 * application data folder, and any exception is logged instead of thrown.
 */
using System;
using System.IO;
using System.Windows;
using Galvitix.Core.Client.Menus;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Utils;
using Size = Galvitix.Core.Pictures.Size;

namespace Galvitix.Core.Controllers.Menus
{
    internal class SetAsWallpaperMenuController
    {
        private Size m_size;
        private Picture m_picture;
        private readonly SetAsWallpaperMenu m_setAsWallpaperMenu;
        #region Events

        public event Action Closed;

        #endregion

        public SetAsWallpaperMenuController()
        {
            m_setAsWallpaperMenu = new SetAsWallpaperMenu();
            m_setAsWallpaperMenu.Closed += PreviewMenu_Closed;
            m_setAsWallpaperMenu.SetAsWallpaper += SetAsWallpaperMenu_SetAsWallpaper;
        }

        public void Open(Picture picture, Size size)
        {
            m_size = size;
            m_picture = picture;
            m_setAsWallpaperMenu.IsOpen = true;
        }

        private void PreviewMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (Closed != null)
            {
                Closed();
            }
        }

        private void SetAsWallpaperMenu_SetAsWallpaper(WallpaperStyle style)
        {
            if (m_picture == null || m_picture[m_size] == null || !m_picture[m_size].IsDownloaded)
            {
                return;
            }

            string bitmapFileName = m_picture[m_size].LocalUrl;

            try
            {
                // If not local that's a temp file, we have to copy it otherwise cleaning/disk full/any temp action can break the wallpaper
                if (!m_picture.IsLocal)
                {
                    // The copy keeps only the file name, so a file named abc.jpg goes to
                    // LocalApplicationData\abc.jpg and replaces any earlier copy of the same name.
                    bitmapFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Path.GetFileName(m_picture[m_size].LocalUrl));

                    if (File.Exists(bitmapFileName))
                    {
                        // Clearing the attributes lets the overwrite below succeed when an earlier
                        // copy is read-only.
                        File.SetAttributes(bitmapFileName, FileAttributes.Normal);
                    }

                    File.Copy(m_picture[m_size].LocalUrl, bitmapFileName, true);
                }

                // Only exceptions thrown before this call returns reach the catch below.
                DesktopUtil.SetWallpaperAsync(bitmapFileName, style);
            }
            catch (Exception ex)
            {
                // The message is built only when Log.Error() returns true.
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught while trying to set '{0}' as wallpaper", bitmapFileName), ex);
                }
            }
        }
    }
}
