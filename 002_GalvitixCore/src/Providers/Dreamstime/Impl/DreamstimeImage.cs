/*
 * Plain holder for one Dreamstime image: its numeric id, URL, title, download count and two
 * thumbnail URLs.
 */
namespace Galvitix.Core.Providers.Dreamstime.Impl
{
    class DreamstimeImage
    {
        public long Id { get; set; }

        public string Url { get; set; }

        public string Title { get; set; }

        public int Downloads { get; set; }

        public string MediumThumbnailUrl { get; set; }

        public string LargeThumgnailUrl { get; set; }
    }
}
