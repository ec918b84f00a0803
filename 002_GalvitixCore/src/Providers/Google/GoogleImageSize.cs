namespace Galvitix.Core.Providers.Google
{
    /// <summary>
    /// The size of images searched for; Wallpaper is the size of the screen, ExactSize the given width and height.
    /// </summary>
    public enum GoogleImageSize
    {
        Any,
        Small,
        Medium,
        Large,
        ExtraLarge,
        Wallpaper,
        ExactSize
    }
}
