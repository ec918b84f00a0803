/*
 * Holds one page of Stockxpert search results: the page number, the page size, the total kept as a
 * string, and the photos.
 */
namespace Galvitix.Core.Providers.Stockxpert.Impl
{
    internal class StockxpertSearchResults
    {
        public int page
        {
            get; set;
        }

        public int perpage
        {
            get; set;
        }

        public string total
        {
            get; set;
        }

        public StockxpertPhoto[] photos
        {
            get; set;
        }
    }
}
