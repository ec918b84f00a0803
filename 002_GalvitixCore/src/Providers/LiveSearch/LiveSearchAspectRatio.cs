namespace Galvitix.Core.Providers.LiveSearch
{
    /// <summary>
    /// The aspect ratio of the images; the name goes into the Aspect filter.
    /// </summary>
    public enum LiveSearchAspectRatio
    {
        Any,
        Square,
        Wide,
        Tall
    }
}
