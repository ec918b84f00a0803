using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.SmugMug.Impl
{
    /// <summary>
    /// Builds the query string of the keyword feed request through ToString.
    /// </summary>
    internal class SmugMugFeedSearchOptions
    {
        private const string QUERY_FORMAT = "Type=keyword&Data={0}&format=rss200&ImageCount={1}&start={2}";

        public string Query { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// The first result, counted from 1
        /// </summary>
        public int StartIndex { get; set; }

        public SmugMugFeedSearchOptions()
        {
            Query = string.Empty;
            StartIndex = 1;
        }

        public SmugMugFeedSearchOptions(string query)
            : this()
        {
            Query = query;
        }

        public override string ToString()
        {
            return string.Format(QUERY_FORMAT, HttpUtility.UrlEncode(Query ?? string.Empty), Count, StartIndex);
        }
    }
}
