using Galvitix.Core.Providers;

namespace Galvitix.Core.Search
{
    /// <summary>
    /// Handles a search that found no results from startIndex to endIndex.
    /// </summary>
    /// <param name="anyResultsAvailable">Whether earlier results of the query were found</param>
    /// <param name="isLimited">Whether the provider stops at its result limit</param>
    internal delegate void NoResultsFoundDelegate(string query, ProviderType providerType, int startIndex, int endIndex, bool anyResultsAvailable, bool isLimited);
}
