/*
 * Carries a batch of pictures from one provider, with its index range, result totals and the query
 * that produced it. Each property is set only by the constructor.
 */
namespace Galvitix.Core.Search
{
    using System.Collections.Generic;

    using Galvitix.Core.Pictures;
    using Galvitix.Core.Providers;

    internal class SearchResults
    {
        /// <summary>
        /// Stores every argument as given, with no checks; totalResultsAvailable comes before
        /// totalResults here, opposite to the property order, so positional calls are easy to swap.
        /// </summary>
        public SearchResults(ProviderType providerType, List<Picture> results, int startIndex, int endIndex, bool totalResultsAvailable, int totalResults, string searchQuery, string searchQueryForDisplay, bool isAdvanced, bool moreResultsAvailable)
        {
            ProviderType = providerType;
            Pictures = results;
            StartIndex = startIndex;
            EndIndex = endIndex;
            TotalResultsAvailable = totalResultsAvailable;
            TotalResults = totalResults;
            SearchQuery = searchQuery;
            SearchQueryForDisplay = searchQueryForDisplay;
            IsAdvanced = isAdvanced;
            MoreResultsAvailable = moreResultsAvailable;
        }

        public ProviderType ProviderType { get; private set; }

        /// <summary>
        /// This is the caller's list itself, not a copy, so later changes to that list show here.
        /// </summary>
        public List<Picture> Pictures { get; private set; }

        public int StartIndex { get; private set; }

        public int EndIndex { get; private set; }

        public int TotalResults { get; private set; }

        public bool TotalResultsAvailable { get; private set; }

        public string SearchQuery { get; private set; }

        public string SearchQueryForDisplay { get; private set; }
        
        public bool IsAdvanced { get; private set; }

        public bool MoreResultsAvailable { get; private set; }
    }
}
