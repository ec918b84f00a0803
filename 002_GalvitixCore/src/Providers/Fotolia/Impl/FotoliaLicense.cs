namespace Galvitix.Core.Providers.Fotolia.Impl
{
    /// <summary>
    /// The licences a Fotolia picture is sold with; the values are those of the matching
    /// <see cref="Galvitix.Core.Pictures.PictureMicrostockLicense"/>.
    /// </summary>
    internal enum FotoliaLicense
    {
        XS = 1,
        S,
        M,
        L,
        XL,
        XXL,
        XXXL,
        X,
        E
    }
}
