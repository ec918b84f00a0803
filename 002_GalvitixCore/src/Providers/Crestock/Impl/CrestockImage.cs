/*
 * Plain holder for one Crestock image's URLs, title, owner and description. The constructor starts
 * Licenses as an empty list, so entries can be added without a null check.
 */
using System.Collections.Generic;

namespace Galvitix.Core.Providers.Crestock.Impl
{
    class CrestockImage
    {
        public CrestockImage()
        {
            Licenses = new List<CrestockLicense>();
        }

        public string Url { get; set; }

        public string Title { get; set; }

        public string Owner { get; set; }

        public string SmallUrl { get; set; }

        public string Description { get; set; }

        public string ThumbnailUrl { get; set; }

        public string AffiliateUrl { get; set; }

        public List<CrestockLicense> Licenses { get; set; }
    }
}
