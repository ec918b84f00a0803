using System.Collections.Generic;

namespace Galvitix.Core.Providers.ImageShack.Impl
{
    /// <summary>
    /// The images a search gathered, and their number.
    /// </summary>
    internal class ImageShackImagesSearchResult
    {
        public List<ImageShackImage> Images { get; set; }
        public int TotalResults { get; set; }

        public ImageShackImagesSearchResult()
        {
            Images = new List<ImageShackImage>();
        }
    }
}
