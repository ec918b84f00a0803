namespace Galvitix.Core.Providers.Google
{
    /// <summary>
    /// The kind of images searched for; the lower-case name is the imgtype parameter.
    /// </summary>
    public enum GoogleImageType
    {
        Any,
        News,
        Face,
        Photo,
        Clipart,
        Lineart
    }
}
