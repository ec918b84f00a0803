/*
 * Holds 123RF search settings on top of the shared query, count and start index, with defaults set
 * by the constructor. IsDefaultOptions tells whether the 123RF-specific fields still match those
 * defaults. Clone copies every field into a new object. ToOneTwoThreeRfApiSearchOptions hands the
 * same settings to the site-facing Impl types by casting each enum to its twin.
 */
using Galvitix.Core.Providers.OneTwoThreeRf.Impl;

namespace Galvitix.Core.Providers.OneTwoThreeRf
{
    /// <summary>
    /// 123RF search options; the defaults are no filter, the most downloaded first, English and
    /// the adult filter on.
    /// </summary>
    public class OneTwoThreeRfSearchOptions : ProviderSearchOptions
    {
        public string ExcludeQuery { get; set; }
        public string ContributorId { get; set; }
        public bool IsAdultFilterOn { get; set; }
        public int? SimilarToImageId { get; set; }
        public OneTwoThreeRfKeywordMatch KeywordMatch { get; set; }
        public OneTwoThreeRfOrderBy OrderBy { get; set; }
        public OneTwoThreeRfOrientation Orientation { get; set; }
        public OneTwoThreeRfMediaType MediaType { get; set; }
        public OneTwoThreeRfModel Model { get; set; }
        public OneTwoThreeRfLanguage Language { get; set; }

        public OneTwoThreeRfSearchOptions()
        {
            ExcludeQuery = string.Empty;
            ContributorId = string.Empty;
            IsAdultFilterOn = true;
            // Null means no similar-image search.
            SimilarToImageId = null;
            KeywordMatch = OneTwoThreeRfKeywordMatch.All;
            OrderBy = OneTwoThreeRfOrderBy.Downloads;
            Orientation = OneTwoThreeRfOrientation.All;
            MediaType = OneTwoThreeRfMediaType.All;
            Model = OneTwoThreeRfModel.Any;
            Language = OneTwoThreeRfLanguage.English;
        }

        /// <summary>
        /// Query, Count and StartIndex are not compared, and null and empty strings count as the
        /// same. Changing a default in the constructor means changing it here too.
        /// </summary>
        public override bool IsDefaultOptions
        {
            get
            {
                // For example, setting Orientation to anything but All makes this false even when
                // every other field holds its default.
                return string.IsNullOrEmpty(ExcludeQuery)
                    && string.IsNullOrEmpty(ContributorId)
                    && IsAdultFilterOn
                    && SimilarToImageId == null
                    && KeywordMatch == OneTwoThreeRfKeywordMatch.All
                    && OrderBy == OneTwoThreeRfOrderBy.Downloads
                    && Orientation == OneTwoThreeRfOrientation.All
                    && MediaType == OneTwoThreeRfMediaType.All
                    && Model == OneTwoThreeRfModel.Any
                    && Language == OneTwoThreeRfLanguage.English;
            }
        }

        /// <summary>
        /// Every field is a value or a string, so the copy shares nothing that either object can
        /// change under the other.
        /// </summary>
        public override ProviderSearchOptions Clone()
        {
            return new OneTwoThreeRfSearchOptions
            {
                Count = Count,
                Query = Query,
                StartIndex = StartIndex,
                ExcludeQuery = ExcludeQuery,
                ContributorId = ContributorId,
                IsAdultFilterOn = IsAdultFilterOn,
                SimilarToImageId = SimilarToImageId,
                KeywordMatch = KeywordMatch,
                OrderBy = OrderBy,
                Orientation = Orientation,
                MediaType = MediaType,
                Model = Model,
                Language = Language
            };
        }

        /// <summary>
        /// The site names the values differently, but each enum lists them in the same order as
        /// its site twin, so they are cast.
        /// </summary>
        internal OneTwoThreeRfApiSearchOptions ToOneTwoThreeRfApiSearchOptions()
        {
            // Only Query is taken from the base options; Count and StartIndex are not part of the
            // result.
            return new OneTwoThreeRfApiSearchOptions
            {
                Query = Query,
                ExcludeQuery = ExcludeQuery,
                ContributorId = ContributorId,
                IsAdultFilterOn = IsAdultFilterOn,
                SimilarToImageId = SimilarToImageId,
                KeywordMatch = (Impl.OneTwoThreeRfKeywordMatch)KeywordMatch,
                OrderBy = (Impl.OneTwoThreeRfOrderBy)OrderBy,
                Orientation = (Impl.OneTwoThreeRfOrientation)Orientation,
                MediaType = (Impl.OneTwoThreeRfMediaType)MediaType,
                Model = (Impl.OneTwoThreeRfModel)Model,
                Language = (Impl.OneTwoThreeRfLanguage)Language
            };
        }
    }
}
