namespace Galvitix.Core.Providers.Google.Impl
{
    /// <summary>
    /// The kind of images searched for; the lower-case name is the imgtype parameter.
    /// </summary>
    internal enum GoogleImageType
    {
        Any,
        News,
        Face,
        Photo,
        Clipart,
        Lineart
    }
}
