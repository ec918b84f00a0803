using System.Collections.Generic;

namespace Galvitix.Core.Providers.Google.Impl
{
    /// <summary>
    /// The images a search found, and how many results Google has for the query.
    /// </summary>
    class GoogleImagesSearchResult
    {
        public List<GoogleImage> Images { get; set; }
        public int TotalResults { get; set; }

        public GoogleImagesSearchResult()
        {
            Images = new List<GoogleImage>();
        }
    }
}
