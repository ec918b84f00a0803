namespace Galvitix.Core.Providers.Yahoo
{
    /// <summary>
    /// The file format of the images searched for.
    /// </summary>
    public enum YahooFormat
    {
        Any,
        Jpeg,
        Gif,
        Png,
        Bmp
    }
}
