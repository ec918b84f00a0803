/*
 * Fotolia-specific search options layered on ProviderSearchOptions. An id of -1 and a null
 * ColorName mean the filter is not set. The constructor's values are exactly the ones
 * IsDefaultOptions checks for. ToFotoliaApiSearchOptions copies every field into the Impl request
 * type, casting each enum to its Impl counterpart. IsQueryEmpty and QueryForDisplay treat the id
 * filters as part of the query, so an id alone counts as a search.
 */
using System.Collections.Generic;
using Galvitix.Core.Providers.Fotolia.Impl;

namespace Galvitix.Core.Providers.Fotolia
{
    public class FotoliaSearchOptions : ProviderSearchOptions
    {
        #region Properties

        public FotoliaLanguage Language { get; set; }
        public int CreatorId { get; set; }
        public int RepresentativeCategoryId { get; set; }
        public int ConceptualCategoryId { get; set; }
        public int GalleyId { get; set; }
        public string ColorName { get; set; }
        public int CountryId { get; set; }
        public int MediaId { get; set; }
        public int MediaIdModel { get; set; }
        public int MediaIdSeries { get; set; }
        public int MediaIdSimilar { get; set; }
        public FotoliaOrder Order { get; set; }
        public bool IsOffensive { get; set; }
        public bool IsIsolated { get; set; }
        public bool IsPanoramic { get; set; }
        public List<FotoliaLicense> Licenses { get; set; }
        public FotoliaOrientation Orientation { get; set; }
        public List<FotoliaContentType> ContentType { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Sets every filter to its "not set" value and gives both lists empty instances, so the
        /// members that enumerate them never see null from a fresh object.
        /// </summary>
        public FotoliaSearchOptions()
        {
            Language = FotoliaLanguage.EnglishUs;
            CreatorId = -1;
            RepresentativeCategoryId = -1;
            ConceptualCategoryId = -1;
            GalleyId = -1;
            ColorName = null;
            CountryId = -1;
            MediaId = -1;
            MediaIdModel = -1;
            MediaIdSeries = -1;
            MediaIdSimilar = -1;
            Order = FotoliaOrder.Relevance;
            ContentType = new List<FotoliaContentType>();
            IsOffensive = false;
            IsIsolated = false;
            IsPanoramic = false;
            Licenses = new List<FotoliaLicense>();
            Orientation = FotoliaOrientation.All;
        }

        #endregion Constructors

        #region Methods
            #region Public Instance Methods
            /// <summary>
            /// Offset comes from StartIndex and Limit from Count. Each enum is cast to its Impl
            /// type, which converts by underlying value, so both enums must keep matching numbers.
            /// </summary>
            internal FotoliaApiSearchOptions ToFotoliaApiSearchOptions()
            {
                FotoliaApiSearchOptions searchOptions = new FotoliaApiSearchOptions();
                searchOptions.Query = Query;
                searchOptions.Offset = StartIndex;
                searchOptions.Limit = Count;
                searchOptions.Language = (Impl.FotoliaLanguage)Language;
                searchOptions.CreatorId = CreatorId;
                searchOptions.RepresentativeCategoryId = RepresentativeCategoryId;
                searchOptions.ConceptualCategoryId = ConceptualCategoryId;
                searchOptions.GalleyId = GalleyId;
                searchOptions.ColorName = ColorName;
                searchOptions.CountryId = CountryId;
                searchOptions.MediaId = MediaId;
                searchOptions.MediaIdModel = MediaIdModel;
                searchOptions.MediaIdSeries = MediaIdSeries;
                searchOptions.MediaIdSimilar = MediaIdSimilar;
                searchOptions.Order = (Impl.FotoliaOrder)Order;
                // Filters;
                searchOptions.Filters.ContentType.Clear();

                foreach (var item in ContentType)
                {
                    searchOptions.Filters.ContentType.Add((Impl.FotoliaContentType)item);
                }

                searchOptions.Filters.IsOffensive = IsOffensive;
                searchOptions.Filters.IsIsolated = IsIsolated;
                searchOptions.Filters.IsPanoramic = IsPanoramic;
                searchOptions.Filters.Orientation = (Impl.FotoliaOrientation)Orientation;

                // Each license is cast to the Impl enum and appended to the request's license
                // filter.
                foreach (var item in Licenses)
                {
                    searchOptions.Filters.Licenses.Add((Impl.FotoliaLicense)item);
                }

                return searchOptions;
            }
        #endregion Public Instance Methods
        #endregion Methods

        #region Overrieds
        /// <summary>
        /// True only when every Fotolia field equals its constructor default; Query, Count and
        /// StartIndex are not considered. For example, changing only Order to anything but
        /// Relevance makes it false.
        /// </summary>
        public override bool IsDefaultOptions
        {
            get
            {
                return Language == FotoliaLanguage.EnglishUs
                    && CreatorId == -1
                    && RepresentativeCategoryId == -1
                    && ConceptualCategoryId == -1
                    && GalleyId == -1
                    && ColorName == null
                    && CountryId == -1
                    && MediaId == -1
                    && MediaIdModel == -1
                    && MediaIdSeries == -1
                    && MediaIdSimilar == -1
                    && Order == FotoliaOrder.Relevance
                    && ContentType.Count == 0
                    && !IsOffensive
                    && !IsIsolated
                    && !IsPanoramic
                    && Licenses.Count == 0
                    && Orientation == FotoliaOrientation.All;
            }
        }

        /// <summary>
        /// Empty only when the base query is empty and no id filter is set. ColorName, Order, the
        /// filter flags and the lists are ignored, so a search with only CreatorId set is not
        /// empty.
        /// </summary>
        public override bool IsQueryEmpty
        {
            get
            {
                 return base.IsQueryEmpty
                    && CreatorId == -1
                    && RepresentativeCategoryId == -1
                    && ConceptualCategoryId == -1
                    && GalleyId == -1
                    && CountryId == -1
                    && MediaId == -1
                    && MediaIdModel == -1
                    && MediaIdSeries == -1
                    && MediaIdSimilar == -1;
            }
        }

        /// <summary>
        /// Priority runs similar id, then series id, then creator id. The creator id is shown only
        /// when the base display text is blank. For example, MediaIdSimilar 5 with MediaIdSeries 7
        /// shows "Similar To Id: 5".
        /// </summary>
        public override string QueryForDisplay
        {
            get
            {
                if (MediaIdSimilar != -1)
                {
                    return "Similar To Id: " + MediaIdSimilar;
                }
                else if (MediaIdSeries != -1)
                {
                    return "Series Id: " + MediaIdSeries;
                }
                else if (Utils.StringUtil.IsWhitespaceOrNullOrBlank(base.QueryForDisplay) && CreatorId != -1)
                {
                    return "Creator Id: " + CreatorId;
                }
                else
                {
                    return base.QueryForDisplay;
                }
            }
        }

        /// <summary>
        /// Returns a new FotoliaSearchOptions carrying the base Query, Count and StartIndex plus
        /// the Fotolia fields. The controller stores the result in its own dictionary.
        /// </summary>
        public override ProviderSearchOptions Clone()
        {
            var searchOptions = new FotoliaSearchOptions();
                        
            searchOptions.Query = Query;
            searchOptions.Count = Count;
            searchOptions.StartIndex = StartIndex;
            searchOptions.CountryId = Count;
            
            searchOptions.Language = Language;
            searchOptions.CreatorId = CreatorId;
            searchOptions.RepresentativeCategoryId = RepresentativeCategoryId;
            searchOptions.ConceptualCategoryId = ConceptualCategoryId;
            searchOptions.GalleyId = GalleyId;
            searchOptions.ColorName = ColorName;
            searchOptions.CountryId = CountryId;
            searchOptions.MediaId = MediaId;
            searchOptions.MediaIdModel = MediaIdModel;
            searchOptions.MediaIdSeries = MediaIdSeries;
            searchOptions.MediaIdSimilar = MediaIdSimilar;
            searchOptions.Order = Order;
            // ContentType entries are added one by one into the new instance's own list.
            foreach (var item in ContentType)
            {
                searchOptions.ContentType.Add(item);
            }
            searchOptions.IsOffensive = IsOffensive;
            searchOptions.IsIsolated = IsIsolated;
            searchOptions.IsPanoramic = IsPanoramic;
            searchOptions.Licenses = Licenses;
            searchOptions.Orientation = Orientation;

            return searchOptions;
        }
        #endregion Overrieds
    }
}
