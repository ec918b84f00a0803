namespace Galvitix.Core.Providers.Google
{
    /// <summary>
    /// The file type of images searched for; the lower-case name is the as_filetype parameter.
    /// </summary>
    public enum GoogleImageFileType
    {
        Any,
        Jpg,
        Gif,
        Png,
        Bmp
    }
}
