using System.Collections.Generic;
using Galvitix.Core.Pictures;

namespace Galvitix.Core.Providers
{
    /// <summary>
    /// A source of pictures. Each implementation carries a <see cref="ProviderAttribute"/>, by
    /// which <see cref="ProvidersFactory"/> registers and creates it.
    /// </summary>
    internal interface IProvider
    {
        /// <summary>
        /// Searches the pictures that the options' query, start index and count ask for.
        /// </summary>
        /// <param name="searchOptions">The provider's own search options</param>
        /// <param name="totalResultsCount">The number of results the source has for the query</param>
        /// <param name="noResultsMeansEnd">Whether an empty result means there are no more results</param>
        /// <returns>The pictures found, or null when the search failed</returns>
        List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd);
    }
}
