using System;
using System.Collections.Generic;

namespace Galvitix.Core.Providers.SmugMug.Impl
{
    internal class SmugMugImage
    {
        public string Link
        {
            get;
            set;
        }
        public string Title
        {
            get;
            set;
        }
        public string Author
        {
            get;
            set;
        }
        public string AuthorUrl
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        public DateTime PublishDate
        {
            get;
            set;
        }
        public SmugMugImageSize Thumbnail
        {
            get;
            set;
        }
        public IList<SmugMugImageSize> Sizes
        {
            get;
            set;
        }
        public SmugMugCopyright Copyright
        {
            get;
            set;
        }

        /// <summary>
        /// Sizes starts empty rather than null, so callers can append to it straight away.
        /// </summary>
        public SmugMugImage()
        {
            Sizes = new List<SmugMugImageSize>();
            Thumbnail = new SmugMugImageSize();
            Copyright = new SmugMugCopyright();
        }
    }
}
