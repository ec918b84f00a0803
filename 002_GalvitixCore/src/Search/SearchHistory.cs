/*
 * An immutable record that pairs a SearchManager with flags marking it as the first or last entry
 * in a sequence.
 */
namespace Galvitix.Core.Search
{
    class SearchHistory
    {
        public SearchHistory(SearchManager searchManager, bool isFirst, bool isLast)
        {
            SearchManager = searchManager;
            IsFirst = isFirst;
            IsLast = isLast;
        }

        public SearchManager SearchManager { get; private set; }
        public bool IsFirst { get; private set; }
        public bool IsLast { get; private set; }
    }
}
