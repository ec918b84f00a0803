/*
 * One set of Crestock results: a total count and the images. Images starts as an empty list, so
 * callers can add to it at once, although the setter can replace it.
 */
using System.Collections.Generic;

namespace Galvitix.Core.Providers.Crestock.Impl
{
    internal class CrestockSearchResults
    {
        #region Properties

        public int TotalResults { get; set; }

        public List<CrestockImage> Images { get; set; }

        #endregion

        #region Constructor

        public CrestockSearchResults()
        {
            this.Images = new List<CrestockImage>();
        }

        #endregion
    }
}
