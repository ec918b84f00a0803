/*
 * Holds the fields of one deviation and, in a second small class, the link and name of its
 * licence; a new deviation starts with empty nested objects rather than null ones.
 */
using System;
using System.Collections.Generic;

namespace Galvitix.Core.Providers.DeviantArt.Impl
{
    internal class DeviantArtImage
    {
        public string Link { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string AuthorUrl { get; set; }
        public DateTime PublishDate { get; set; }
        public DeviantArtRating Rating { get; set; }
        public DeviantArtCopyright Copyright { get; set; }
        public DeviantArtImageSize Thumbnail { get; set; }
        public IList<DeviantArtImageSize> Sizes { get; set; }
        public DeviantArtLicense License { get; set; }

        /// <summary>
        /// Every nested object and the size list start empty, so code that fills a deviation can
        /// set their members or add sizes without first checking for null.
        /// </summary>
        public DeviantArtImage()
        {
            Copyright = new DeviantArtCopyright();
            Thumbnail = new DeviantArtImageSize();
            Sizes = new List<DeviantArtImageSize>();
            License = new DeviantArtLicense();
        }
    }

    /// <summary>
    /// The Creative Commons licence of a deviation
    /// </summary>
    internal class DeviantArtLicense
    {
        public string Url { get; set; }
        public string Name { get; set; }
    }
}
