namespace Galvitix.Core.Utils
{
    /// <summary>
    /// The images of the client that <see cref="ImageUtil"/> loads.
    /// </summary>
    internal enum Image
    {
        ThumbnailFailedLoading,
        ImageFailedLoading,
        InFavorites,
        NotInFavorites,
        InLightbox,
        NotInLightbox,
        ShowDetails,
        HideDetails,
        Icon,
        GettyImages,
        Corbis,
        GettyImagesLogo,
        CorbisLogo,
        Stretch,
        Unstretch
    }
}
