/*
 * Holds the fields of one image search result: size, dimensions, URLs, title, file name and a set
 * of thumbnail values. It has no behavior of its own.
 */
#region Using Directives

using System.Xml.Serialization;
using Galvitix.Core.Serialization;

#endregion

namespace Galvitix.Core.Providers.Google.Impl
{
    class GoogleImage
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

				/// <summary>
				/// Sets nothing, so the strings start null and the numeric properties start at 0
				/// until assigned.
				/// </summary>
				public GoogleImage()
				{
				}
    }
}
