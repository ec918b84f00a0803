/*
 * Holds one Fotolia license's DPI, price, and pixel width and height.
 */
namespace Galvitix.Core.Providers.Fotolia.Impl
{
    class FotoliaLicenseDetails
    {
        public int Dpi { get; set; }
        public int Price { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
