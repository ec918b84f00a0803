/*
 * Holds one search response: the reported total, the URL used and the images, whose list starts
 * empty rather than null.
 */
using System.Collections.Generic;

namespace Galvitix.Core.Providers.Dreamstime.Impl
{
    internal class DreamstimeSearchResults
    {
        public int TotalResults { get; set; }

        public string SearchUrl { get; set; }

        public List<DreamstimeImage> Images { get; set; }

        public DreamstimeSearchResults()
        {
            Images = new List<DreamstimeImage>();
        }
    }
}
