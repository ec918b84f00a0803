namespace Galvitix.Core.Providers.LiveSearch
{
    /// <summary>
    /// The coloring of the images; the name goes into the Color filter.
    /// </summary>
    public enum LiveSearchColor
    {
        Any,
        Color,
        Monochrome
    }
}
