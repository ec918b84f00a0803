namespace Galvitix.Core.Providers.Crestock
{
    /// <summary>
    /// The orientation of the pictures searched for.
    /// </summary>
    public enum CrestockOrientation
    {
        Any,
        Horizontal,
        Vertical,
        Square,
        Panoramic
    }
}
