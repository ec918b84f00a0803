namespace Galvitix.Core.Providers.LiveSearch
{
    /// <summary>
    /// The size of the images; the name goes into the Size filter, Wallpaper and ExactSize become a width and height.
    /// </summary>
    public enum LiveSearchSize
    {
        Any,
        Small,
        Medium,
        Large,
        Wallpaper,
        ExactSize
    }
}
