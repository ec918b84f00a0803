namespace Galvitix.Core.Providers.Google
{
    /// <summary>
    /// The coloring of images searched for; the lower-case name is the imgc parameter.
    /// </summary>
    public enum GoogleImageColoration
    {
        Any,
        Mono,
        Gray,
        Color,
        SpecificColor
    }
}
