/*
 * Carries DeviantArt search settings on top of the common provider options, with defaults of
 * non-adult rating, popular sort and no category. ToDeviantArtFeedSearchOptions maps them onto the
 * lower-level feed request. Clone copies every field, and IsDefaultOptions reports whether the
 * three DeviantArt settings still hold their constructor defaults.
 */
using Galvitix.Core.Providers.DeviantArt.Impl;

namespace Galvitix.Core.Providers.DeviantArt
{
    public class DeviantArtSearchOptions : ProviderSearchOptions
    {
        #region Constructors

        public DeviantArtSearchOptions()
            : base()
        {
            Rating = DeviantArtRating.NonAdult;
            SortBy = DeviantArtSortBy.Popular;
            Category = null;
        }
        #endregion

        #region Public properties

        public DeviantArtRating Rating { get; set; }
        public DeviantArtSortBy SortBy { get; set; }
        public DeviantArtCategory Category { get; set; }
        #endregion

        #region Internal methods

        internal DeviantArtFeedSearchOptions ToDeviantArtFeedSearchOptions()
        {
            DeviantArtFeedSearchOptions deviantArtFeedSearchOptions = new DeviantArtFeedSearchOptions();
            deviantArtFeedSearchOptions.Query = base.Query;
            // With a null category, CategoryFullPath keeps whatever value the feed options start
            // with.
            if (Category != null)
            {
                deviantArtFeedSearchOptions.CategoryFullPath = Category.FullPath;
            }
            deviantArtFeedSearchOptions.Offset = StartIndex;
            // The cast converts by underlying numeric value, so the two DeviantArtSortBy enums
            // must keep matching member values.
            deviantArtFeedSearchOptions.SortBy = (Impl.DeviantArtSortBy)SortBy;

            return deviantArtFeedSearchOptions;
        }
        #endregion

        #region ProviderSearchOptions impelementation

        public override ProviderSearchOptions Clone()
        {
            // Category is copied by reference, so the clone and the original share one category
            // object.
            return new DeviantArtSearchOptions
            {
                Count = Count,
                Query = Query,
                StartIndex = StartIndex,
                SortBy = SortBy,
                Category = Category,
                Rating = Rating
            };
        }

        public override bool IsDefaultOptions
        {
            get
            {
                // Count, Query and StartIndex do not count here, so paging or a new query leaves
                // the options default.
                return Rating == DeviantArtRating.NonAdult &&
                       SortBy == DeviantArtSortBy.Popular &&
                       Category == null;
            }
        }
        #endregion
    }
}
