namespace Galvitix.Core.Providers.LiveSearch
{
    /// <summary>
    /// Whether the images show faces; the name goes into the Face filter.
    /// </summary>
    public enum LiveSearchFace
    {
        Any,
        Face,
        Portrait
    }
}
