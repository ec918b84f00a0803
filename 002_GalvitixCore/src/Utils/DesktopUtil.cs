/*
 * Sets the desktop wallpaper from an image file through a fire-and-forget call. It writes the
 * style values under HKCU Control Panel\Desktop and then applies the wallpaper with
 * SystemParametersInfo. A static lock runs one call at a time. On Windows major version 5 or
 * lower, a file not ending in ".bmp" is first converted to Wallpaper.bmp in the wallpapers folder.
 * SetWallpaperCompleted is raised from inside the call, on whatever thread AsyncHelper runs it.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Drawing;
using Galvitix.Core.Client.Shell;
using System.Drawing.Imaging;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Utils
{
    internal static class DesktopUtil
    {
        static readonly object m_lock = new object();
        const int SPI_SETDESKWALLPAPER = 20;
        /// <summary>
        /// Combined, these flags write the new wallpaper to the user profile and broadcast the
        /// settings change to other windows.
        /// </summary>
        const int SPIF_UPDATEINIFILE = 0x1;
        const int SPIF_SENDWININICHANGE = 0x2;
        
        public static event Action SetWallpaperCompleted;
        public static void SetWallpaperAsync(string filename, WallpaperStyle style)
        {
            AsyncHelper.FireAndForget(new Action<string, WallpaperStyle>(SetWallpaper), filename, style);
        }

        private static void SetWallpaper(string filename, WallpaperStyle style)
        {
            lock (m_lock)
            {
                // Keeps the source path, because filename may be redirected to the converted
                // bitmap.
                string originalWallpaper = filename;

                if (Environment.OSVersion.Version.Major <= 5)//windows XP or less
                {
                    // EndsWith here is case-sensitive, so "photo.BMP" is converted as well.
                    if (!filename.EndsWith(".bmp"))
                    {
                        try
                        {
                            if (!Directory.Exists(FolderUtil.WallpapersFolder))
                            {
                                Directory.CreateDirectory(FolderUtil.WallpapersFolder);
                            }

                            System.Drawing.Image image = System.Drawing.Image.FromFile(filename);
                            // The bitmap uses the same fixed name every time, so each conversion
                            // overwrites the last; the lock stops two conversions from writing it
                            // at once.
                            filename = Path.Combine(FolderUtil.WallpapersFolder, "Wallpaper.bmp");

                            image.Save(filename, ImageFormat.Bmp);
                        }
                        catch (Exception e)
                        {
                            // Execution continues after this block. If loading failed, filename is
                            // still the source path; if saving failed, it already points at
                            // Wallpaper.bmp.
                            if (Log.Error())
                            {
                                Log.Error(string.Format("Failed converting image '{0}' to bmp. Will return without setting image as wallpaper.", originalWallpaper), e);
                            }
                        }
                    }
                }
                // Opened writable. When the key is missing the method returns without calling
                // SystemParametersInfo or raising the event.
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Control Panel\\Desktop", true);
                if (key == null)
                {
                    return;
                }
                // ConvertedWallpaper receives the source path and OriginalWallpaper the path
                // actually applied, which is the bitmap after a conversion.
                key.SetValue("ConvertedWallpaper", originalWallpaper);
                key.SetValue("OriginalWallpaper", filename);

                // A style value outside these three leaves the existing registry style entries
                // unchanged.
                switch (style)
                {
                    case WallpaperStyle.Tiled:
                        {
                            key.SetValue(@"WallpaperStyle", "1");
                            key.SetValue(@"TileWallpaper", "1");
                            break;
                        }
                    case WallpaperStyle.Centered:
                        {
                            key.SetValue(@"WallpaperStyle", "1");
                            key.SetValue(@"TileWallpaper", "0");
                            break;
                        }
                    case WallpaperStyle.Stretched:
                        {
                            key.SetValue(@"TileWallpaper", "0");
                            key.SetValue(@"WallpaperStyle", "2");
                            break;
                        }
                }
                key.Close();

                ShellApi.SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, filename, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
                // Raised only after SystemParametersInfo has run, never on the early return.
                if (SetWallpaperCompleted != null)
                {
                    SetWallpaperCompleted();
                }
            }
        }
    }
}
