/*
 * Holds data for one hosted image: its size in KB, pixel dimensions, title, file name and several
 * URLs, plus a thumbnail's URL, code and dimensions.
 */
namespace Galvitix.Core.Providers.ImageShack.Impl
{
    class ImageShackImage
    {
        public int SizeKB { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
        public string ShortUrl { get; set; }
        public string FileName { get; set; }
        public string ThumbnailUrl { get; set; }
        public string ThumbnailCode { get; set; }
        public int ThumbnailWidth { get; set; }
        public int ThumbnailHeight { get; set; }
        public string OriginalContextUrl { get; set; }
    }
}
