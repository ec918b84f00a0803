namespace Galvitix.Core.Providers.SmugMug.Impl
{
    /// <summary>
    /// The sizes a SmugMug photo comes in, smallest first; the feed names them in each URL's suffix.
    /// </summary>
    internal enum SmugMugSize
    {
        Tiny,
        Thumb,
        Small,
        Medium,
        Large,
        XLarge,
        X2Large,
        X3Large,
        Original
    }
}
