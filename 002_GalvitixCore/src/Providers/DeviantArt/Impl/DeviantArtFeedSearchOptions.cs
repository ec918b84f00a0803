/*
 * Holds the DeviantArt feed search parameters and renders them through ToString into the q= part
 * of the request URL. The order is sort term, optional category, query, type and offset. Defaults
 * are an empty query, Popular sorting, offset 0 and no category.
 */
using System.Collections.Generic;

namespace Galvitix.Core.Providers.DeviantArt.Impl
{
    internal class DeviantArtFeedSearchOptions
    {
        private static readonly Dictionary<DeviantArtSortBy, string> m_sortBy;
        private const string TYPE = "&type=deviation";
        private const string QUERY = "+";
        private const string OFFSET = "&offset=";
        private const string CATEGORY = "+in:";

        public int Offset { get; set; }
        public string Query { get; set; }
        public DeviantArtSortBy SortBy { get; set; }
        public string CategoryFullPath { get; set; }

        static DeviantArtFeedSearchOptions()
        {
            m_sortBy = new Dictionary<DeviantArtSortBy, string>();
            m_sortBy.Add(DeviantArtSortBy.Newest, "sort:time");
            m_sortBy.Add(DeviantArtSortBy.Popular, "boost:popular");
        }

        public DeviantArtFeedSearchOptions()
        {
            Query = string.Empty;
            SortBy = DeviantArtSortBy.Popular;
        }

        public DeviantArtFeedSearchOptions(string query)
            : this()
        {
            Query = query;
        }

        public override string ToString()
        {
            // The table holds only Newest and Popular, so any other SortBy value throws
            // KeyNotFoundException here.
            string sortBy = m_sortBy[SortBy];
            string category = (CategoryFullPath == null ? string.Empty : CATEGORY + CategoryFullPath);
            string query = QUERY + Query;
            string offset = OFFSET + Offset;

            // Newest, category "art/digital", query "sky" and offset 20 give
            // "sort:time+in:art/digital+sky&type=deviation&offset=20".
            return sortBy + category + query + TYPE + offset;
        }
    }
}
