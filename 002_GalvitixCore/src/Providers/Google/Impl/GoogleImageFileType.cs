namespace Galvitix.Core.Providers.Google.Impl
{
    /// <summary>
    /// The file type of images searched for; the lower-case name is the as_filetype parameter.
    /// </summary>
    internal enum GoogleImageFileType
    {
        Any,
        Jpg,
        Gif,
        Png,
        Bmp
    }
}
