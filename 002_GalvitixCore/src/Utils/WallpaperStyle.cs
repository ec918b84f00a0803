namespace Galvitix.Core.Utils
{
    /// <summary>
    /// How <see cref="DesktopUtil"/> lays the wallpaper out on the desktop.
    /// </summary>
    internal enum WallpaperStyle
    {
        Tiled,
        Centered,
        Stretched
    }
}
