using System.Collections.Generic;

namespace Galvitix.Core.Providers.Google.Impl
{
    /// <summary>
    /// What Google suggests for a query: a spelling correction, or related searches.
    /// </summary>
    public class GoogleImagesQuerySuggestion
    {
        public GoogleImagesQuerySuggestion(string query)
        {
            Query = query;
            RelatedSearches = new List<string>();
        }

        public string Query { get; private set; }
        public string SpellingSuggestion { get; set; }
        public IList<string> RelatedSearches { get; private set; }
    }
}
