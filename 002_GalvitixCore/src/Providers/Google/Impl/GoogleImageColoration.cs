namespace Galvitix.Core.Providers.Google.Impl
{
    /// <summary>
    /// The coloring of images searched for; the lower-case name is the imgc parameter.
    /// </summary>
    internal enum GoogleImageColoration
    {
        Any,
        Mono,
        Gray,
        Color,
        SpecificColor
    }
}
