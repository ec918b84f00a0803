namespace Galvitix.Core.Providers.Fotolia
{
    /// <summary>
    /// The licences a Fotolia picture is sold with; the values are those of the matching
    /// <see cref="Galvitix.Core.Pictures.PictureMicrostockLicense"/>.
    /// </summary>
    public enum FotoliaLicense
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
