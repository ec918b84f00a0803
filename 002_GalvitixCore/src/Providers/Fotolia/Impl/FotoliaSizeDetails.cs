/*
 * Holds the width, height and URL of one image size.
 */
namespace Galvitix.Core.Providers.Fotolia.Impl
{
    class FotoliaSizeDetails
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public string Url { get; set; }
    }
}
