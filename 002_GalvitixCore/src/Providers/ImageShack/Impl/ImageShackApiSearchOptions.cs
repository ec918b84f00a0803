/*
 * Holds an ImageShack search request: query text, page, count and start index. Page is set to 0
 * explicitly, and Count and StartIndex default to 0. ToString returns the query, which is null
 * when none was given.
 */
namespace Galvitix.Core.Providers.ImageShack.Impl
{
    internal class ImageShackApiSearchOptions
    {
        #region Properties

        public int Page { get; set; }

        public int Count { get; set; }

        public int StartIndex { get; set; }

        public string Query { get; set; }

        #endregion

        #region Constructor

        public ImageShackApiSearchOptions()
        {
            Page = 0;
        }

        public ImageShackApiSearchOptions(string query)
            : this()
        {
            Query = query;
        }

        #endregion

        #region Functions

        public override string ToString()
        {
            return Query;
        }

        #endregion
    }
}
