namespace Galvitix.Core.Providers.Google.Impl
{
    /// <summary>
    /// The size of images searched for, see the imgsz parameter.
    /// </summary>
    internal enum GoogleImageSize
    {
        Any,
        Small,
        Medium,
        Large,
        ExtraLarge
    }
}
