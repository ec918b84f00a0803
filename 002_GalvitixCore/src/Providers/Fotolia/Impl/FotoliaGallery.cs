/*
 * Plain holder for a Fotolia gallery's id, name and media count, plus its thumbnail URL and pixel
 * size.
 */
namespace Galvitix.Core.Providers.Fotolia.Impl
{
    class FotoliaGallery
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int MediaCount { get; set; }
        public string ThumbnailUrl { get; set; }
        public int ThumbnailWidth { get; set; }
        public int ThumbnailHeight { get; set; }
    }
}
