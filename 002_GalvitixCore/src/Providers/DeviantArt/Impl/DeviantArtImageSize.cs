/*
 * Holds one image size: pixel width and height, its URL and its DeviantArtSize value.
 */
using System.Xml.Serialization;

namespace Galvitix.Core.Providers.DeviantArt.Impl
{
    internal class DeviantArtImageSize
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public string Url { get; set; }
        public DeviantArtSize Size { get; set; }
    }
}
