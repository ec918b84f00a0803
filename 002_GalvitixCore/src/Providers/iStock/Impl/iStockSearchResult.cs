/*
 * Holds the photos of one iStock search; Photos starts as an empty list.
 */
using System.Collections.Generic;

namespace Galvitix.Core.Providers.iStock.Impl
{
    internal class iStockSearchResult
    {
        // Properties

        public List<iStockPhoto> Photos { get; set; }

        public iStockSearchResult()
        {
            this.Photos = new List<iStockPhoto>();
        }
    }
}
