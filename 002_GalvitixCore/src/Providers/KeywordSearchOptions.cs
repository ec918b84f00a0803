namespace Galvitix.Core.Providers
{
    /// <summary>
    /// Search options of a provider that searches by keywords: all of some words, any of others,
    /// an exact phrase, and none of some words. The query is searched as all of its words.
    /// </summary>
    public class KeywordSearchOptions : ProviderSearchOptions
    {
        private string m_query;

        public string AnyWordQuery { get; set; }
        public string AllWordsQuery { get; set; }
        public string NotRelatedQuery { get; set; }
        public string ExactPhraseQuery { get; set; }

        public override string Query
        {
            get
            {
                return m_query;
            }
            set
            {
                m_query = value;
                AllWordsQuery = value;
            }
        }

        public override ProviderSearchOptions Clone()
        {
            return new KeywordSearchOptions
            {
                Count = Count,
                Query = Query,
                StartIndex = StartIndex,
                AnyWordQuery = AnyWordQuery,
                AllWordsQuery = AllWordsQuery,
                NotRelatedQuery = NotRelatedQuery,
                ExactPhraseQuery = ExactPhraseQuery
            };
        }
    }
}
