namespace Galvitix.Core.Providers.Crestock.Impl
{
    /// <summary>
    /// The orientation of the pictures searched for.
    /// </summary>
    internal enum CrestockOrientation
    {
        Any,
        Horizontal,
        Vertical,
        Square,
        Panoramic
    }
}
