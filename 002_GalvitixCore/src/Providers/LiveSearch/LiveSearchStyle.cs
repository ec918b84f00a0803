namespace Galvitix.Core.Providers.LiveSearch
{
    /// <summary>
    /// The style of the images; the name goes into the Style filter.
    /// </summary>
    public enum LiveSearchStyle
    {
        Any,
        Photo,
        Graphics
    }
}
