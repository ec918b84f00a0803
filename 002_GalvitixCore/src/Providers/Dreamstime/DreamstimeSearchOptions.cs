/*
 * Search options that add an exclude query, sort order and search mode to the shared provider
 * options. The defaults are Default order and All mode. IsDefaultOptions is true only while those
 * hold and the exclude query is blank; Query, Count and StartIndex are not checked. Clone copies
 * all six values, while ToDreamstimeApiSearchOptions passes on only the query, exclude query and
 * the two enums.
 */
using Galvitix.Core.Providers.Dreamstime.Impl;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.Dreamstime
{
    public class DreamstimeSearchOptions : ProviderSearchOptions
    {
        public string ExcludeQuery { get; set; }
        public DreamstimeOrderBy OrderBy { get; set; }
        public DreamstimeSearchMode SearchMode { get; set; }


        public DreamstimeSearchOptions()
        {
            OrderBy = DreamstimeOrderBy.Default;
            SearchMode = DreamstimeSearchMode.All;
        }

        internal DreamstimeApiSearchOptions ToDreamstimeApiSearchOptions()
        {
            // The enum casts go by numeric value, so each public enum must keep the same
            // underlying numbers as its Impl counterpart.
            DreamstimeApiSearchOptions options = new DreamstimeApiSearchOptions
            {
                Query = Query,
                ExcludeQuery = ExcludeQuery,
                OrderBy = (global::Galvitix.Core.Providers.Dreamstime.Impl.DreamstimeOrderBy)OrderBy,
                SearchMode = (global::Galvitix.Core.Providers.Dreamstime.Impl.DreamstimeSearchMode)SearchMode
            };

            return options;
        }

        public override bool IsDefaultOptions
        {
            get
            {
                return
                    StringUtil.IsWhitespaceOrNullOrBlank(ExcludeQuery)
                    && OrderBy == DreamstimeOrderBy.Default
                    && SearchMode == DreamstimeSearchMode.All;
            }
        }

        public override ProviderSearchOptions Clone()
        {
            DreamstimeSearchOptions options = new DreamstimeSearchOptions
            {
                Query = Query,
                Count = Count,
                StartIndex = StartIndex,
                ExcludeQuery = ExcludeQuery,
                OrderBy = OrderBy,
                SearchMode = SearchMode
            };

            return options;
        }
    }
}
