namespace Galvitix.Core.Providers.Crestock.Impl
{
    /// <summary>
    /// The licences a Crestock picture is sold with; the values are those of the matching
    /// <see cref="Galvitix.Core.Pictures.PictureMicrostockLicense"/>.
    /// </summary>
    internal enum CrestockLicense
    {
        L = 4,
        XL = 5,
        XXL = 6,
        V = 13
    }
}
