using System;
using System.Xml.Serialization;
using Galvitix.Core.Search;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers
{
    /// <summary>
    /// The query and the range of results of a search: Count results from StartIndex on. It is
    /// the search options of a provider with no options of its own; providers with options derive
    /// from it.
    /// </summary>
    /// <remarks>
    /// The settings store the options of every provider through this base type, so each subclass
    /// is listed for the XmlSerializer here.
    /// </remarks>
    [XmlInclude(typeof(KeywordSearchOptions))]
    [XmlInclude(typeof(Google.GoogleSearchOptions))]
    [XmlInclude(typeof(Flickr.FlickrSearchOptions))]
    [XmlInclude(typeof(Yahoo.YahooSearchOptions))]
    [XmlInclude(typeof(Crestock.CrestockSearchOptions))]
    [XmlInclude(typeof(DeviantArt.DeviantArtSearchOptions))]
    [XmlInclude(typeof(Dreamstime.DreamstimeSearchOptions))]
    [XmlInclude(typeof(Local.LocalSearchOptions))]
    [XmlInclude(typeof(Stockxpert.StockxpertSearchOptions))]
    [XmlInclude(typeof(Fotolia.FotoliaSearchOptions))]
    [XmlInclude(typeof(LiveSearch.LiveSearchSearchOptions))]
    [XmlInclude(typeof(Facebook.FacebookSearchOptions))]
    [XmlInclude(typeof(OneTwoThreeRf.OneTwoThreeRfSearchOptions))]
    [XmlInclude(typeof(All.AllProviderSearchOptions))]
    public class ProviderSearchOptions
    {
        #region Public properties

        /// <summary>
        /// Gets or sets the number of results to search
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the index of the first result to search, counted from 0
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// Gets the index of the last result to search (inclusive)
        /// </summary>
        [XmlIgnore]
        public int EndIndex
        {
            get { return StartIndex + Count - 1; }
        }

        /// <summary>
        /// Gets or sets the text searched for
        /// </summary>
        public virtual string Query { get; set; }

        /// <summary>
        /// Gets the query as it is shown to the user
        /// </summary>
        [XmlIgnore]
        public virtual string QueryForDisplay
        {
            get { return Query; }
        }

        /// <summary>
        /// Gets the name the results of the query are tagged with
        /// </summary>
        [XmlIgnore]
        public virtual string QueryTagName
        {
            get { return Query; }
        }

        /// <summary>
        /// Gets whether there is nothing to search for
        /// </summary>
        [XmlIgnore]
        public virtual bool IsQueryEmpty
        {
            get { return StringUtil.IsWhitespaceOrNullOrBlank(Query); }
        }

        /// <summary>
        /// Gets whether the options beside the query and the range are at their defaults
        /// </summary>
        [XmlIgnore]
        public virtual bool IsDefaultOptions
        {
            get { return true; }
        }

        #endregion

        #region Public methods

        public virtual ProviderSearchOptions Clone()
        {
            return new ProviderSearchOptions
            {
                Count = Count,
                Query = Query,
                StartIndex = StartIndex
            };
        }

        /// <summary>
        /// Copies the options that don't belong to one search (such as a folder or presets) to the
        /// given options, which are returned.
        /// </summary>
        public virtual ProviderSearchOptions CopyIndependentOptions(ProviderSearchOptions copyToSearchOptions)
        {
            return copyToSearchOptions;
        }

        /// <summary>
        /// Turns the range into a page of a paged source that serves at most maxResultsPerPage
        /// results a page: the results from StartIndex on are the page numbered PageNumber (from
        /// 0) of Count results each, less its first Skip results. The page is made large enough to
        /// hold the whole range where the limit allows it.
        /// </summary>
        internal PageDetails ToPageDetails(int maxResultsPerPage)
        {
            int maxPageSize = Math.Max(1, maxResultsPerPage);
            int smallestPageSize = Math.Max(1, Math.Min(Count, maxPageSize));

            for (int pageSize = smallestPageSize; pageSize <= maxPageSize; pageSize++)
            {
                if (StartIndex % pageSize + Count <= pageSize)
                {
                    return new PageDetails(StartIndex / pageSize, pageSize, StartIndex % pageSize);
                }
            }

            // The range doesn't fit in one page; the page begins it.
            return new PageDetails(StartIndex / smallestPageSize, smallestPageSize, StartIndex % smallestPageSize);
        }

        #endregion
    }
}
