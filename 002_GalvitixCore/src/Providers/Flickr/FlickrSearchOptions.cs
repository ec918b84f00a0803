/*
 * Holds Flickr-specific search settings on top of the keyword options and converts them into a
 * FlickrNet PhotoSearchOptions. SearchMode decides where the query lives. In Text mode, Query
 * reads and writes the base keyword query; in any other mode it goes through Tags, which turns
 * input into a comma-separated list. The constructor's values are exactly what IsDefaultOptions
 * tests for, so the two must change together. UserId also counts toward the query, so a search by
 * user alone is not empty and gets its own display text.
 */
using Galvitix.Core.Utils;
using FlickrNet;
using System;

namespace Galvitix.Core.Providers.Flickr
{
    /// <summary>
    /// Provides advanced functionality for searching flickr using the search API
    /// </summary>
    public class FlickrSearchOptions : KeywordSearchOptions
    {
        // Fields

        private string m_tags;

        // Properties

        /// <summary>
        /// The Id of the contributor to retrieve results from
        /// </summary>
        public string UserId{get;set;}

        /// <summary>
        /// The licenses of the content
        /// </summary>
        public int[] Licenses { get; set; }

        /// <summary>
        /// Indicates weather to include Large size in results
        /// </summary>
        public bool IsLargeSizeRequired { get; set; }

        /// <summary>
        /// Indicates weather to include Original size in results
        /// </summary>
        public bool IsOriginalSizeRequired { get; set; }

        /// <summary>
        /// The min date the results were taken on
        /// </summary>
        public DateTime MinTakenDate { get; set; }

        /// <summary>
        /// The max date the results were taken on
        /// </summary>
        public DateTime MaxTakenDate { get; set; }
        /// <summary>
        /// The min date the results were uploaded
        /// </summary>
        public DateTime MinUploadDate { get; set; }
        /// <summary>
        /// The max date the results were uploaded
        /// </summary>
        public DateTime MaxUploadDate { get; set; }

        /// <summary>
        /// The tag mode used, if any were supplied
        /// </summary>
        public FlickrTagMode TagMode { get; set; }

        /// <summary>
        /// Sort order for results
        /// </summary>
        public FlickrSortOrder SortOrder { get; set; }

        /// <summary>
        /// Text sends the query as free text, and any other mode sends it as tags. This holds both
        /// for Query and for ToPhotoSearchOptions.
        /// </summary>
        public FlickrSearchMode SearchMode { get; set; }

        public FlickrContentType ContentType { get; set; }

        /// <summary>
        /// The getter and setter both route by the current SearchMode, so a value set in one mode
        /// is not visible through Query after switching modes.
        /// </summary>
        public override string Query
        {
            get
            {
                if (this.SearchMode != FlickrSearchMode.Text)
                {
                    return Tags;
                }
                return base.Query;
            }
            set
            {
                if (this.SearchMode == FlickrSearchMode.Text)
                {
                    base.Query = value;
                }
                else
                {
                    Tags = value;
                }
            }
        }
        
        /// <summary>
        /// Tags are split on commas and spaces, blanks are dropped, and the rest are joined with ",
        /// ". For example, "a, b c" becomes "a  b c", splits into a, an empty entry, b and c,
        /// builds "a, b, c, ", and ends as "a, b, c".
        /// </summary>
        public string Tags
        {
            get
            {
                return m_tags;
            }
            set
            {
                string tags = string.Empty;

                // A null value leaves tags empty, so m_tags is stored as an empty string, never
                // null.
                if (value != null)
                {
                    value = value.Replace(',', ' ');

                    foreach (string tag in value.Split(' '))
                    {
                        if (!StringUtil.IsWhitespaceOrNullOrBlank(tag))
                        {
                            tags += tag.Trim() + ", ";
                        }
                    }
                }

                // Trim it of whitespaces
                tags = tags.Trim();

                // Only one trailing comma can remain here, because the loop appends ", " and Trim
                // removes the final space.
                if (tags.EndsWith(","))
                {
                    tags = tags.Substring(0, tags.Length - 1);
                }

                m_tags = tags;
            }
        }

        // Algorithmica

		/// <summary>
        /// Intializes a new default instance
        /// </summary>
        public FlickrSearchOptions()
        {
            // Assigning through the setter stores an empty string, which IsDefaultOptions compares
            // against.
            Tags = string.Empty;
			UserId=null;
            // An empty array means no license filter; each id in it later adds one AddLicense
            // call.
            Licenses = new int[0];
            IsLargeSizeRequired = false;
            IsOriginalSizeRequired = false;
            MinTakenDate = DateTime.MinValue;
            MaxTakenDate = DateTime.MaxValue;
            MinUploadDate = DateTime.MinValue;
            MaxUploadDate = DateTime.MaxValue;
            TagMode = FlickrTagMode.AnyTag;
            SortOrder = FlickrSortOrder.Relevance;
            SearchMode = FlickrSearchMode.Text;
            ContentType = FlickrContentType.PhotosOnly;
        }

		/// <summary>
		/// Converts to the flickr format
		/// </summary>
		/// <returns></returns>
        public PhotoSearchOptions ToPhotoSearchOptions()
        {
            PhotoSearchOptions options = new PhotoSearchOptions();
			
            if( this.SearchMode == FlickrSearchMode.Text )
            {
                // Text mode sends only base.Query and other modes send only Tags; the other field
                // is left unset on the FlickrNet options.
                options.Text = base.Query;
            }
            else
            {
                options.Tags = Tags;
            }

            // A blank user id becomes null, so no user filter is sent.
            options.UserId= StringUtil.IsWhitespaceOrNullOrBlank(UserId)?null:UserId;
            options.MinTakenDate = this.MinTakenDate;
            options.MaxTakenDate = this.MaxTakenDate;
            options.MinUploadDate = this.MinUploadDate;
            options.MaxUploadDate = this.MaxUploadDate;
            options.TagMode = TagMode;
            options.SortOrder = SortOrder;
            options.ContentType = ContentType;

            foreach (int licenseId in Licenses)
            {
                options.AddLicense(licenseId);
            }

            return options;
        }

        /// <summary>
        /// The initializer assigns these values after the constructor's defaults. The clone gets
        /// the same Licenses array instance, so a change to its elements shows in both objects.
        /// </summary>
        public override ProviderSearchOptions Clone()
        {
            return new FlickrSearchOptions
            {
                Count = this.Count,
                Query = this.Query,
                StartIndex = this.StartIndex,
                Tags = this.Tags,
                Licenses = this.Licenses,
                AnyWordQuery = this.AnyWordQuery,
                AllWordsQuery = this.AllWordsQuery,
                NotRelatedQuery = this.NotRelatedQuery,
                ExactPhraseQuery = this.ExactPhraseQuery,
                MinTakenDate = this.MinTakenDate,
                MaxTakenDate = this.MaxTakenDate,
                MinUploadDate = this.MinUploadDate,
                MaxUploadDate = this.MaxUploadDate,
                TagMode = this.TagMode,
                SortOrder = this.SortOrder,
                SearchMode = this.SearchMode,
                ContentType = this.ContentType,
                IsLargeSizeRequired = this.IsLargeSizeRequired,
                IsOriginalSizeRequired = this.IsOriginalSizeRequired,
			    UserId= this.UserId
            };
        }

        /// <summary>
        /// True only when every Flickr-specific setting equals its constructor value and UserId is
        /// blank; the keyword query fields are not checked.
        /// </summary>
        public override bool IsDefaultOptions
        {
            get
            {
                return this.Tags == string.Empty &&
                    Licenses.Length == 0 &&
                    MinTakenDate == DateTime.MinValue &&
                    MaxTakenDate == DateTime.MaxValue &&
                    MinUploadDate == DateTime.MinValue &&
                    MaxUploadDate == DateTime.MaxValue &&
                    TagMode == FlickrTagMode.AnyTag &&
                    SortOrder == FlickrSortOrder.Relevance &&
                    SearchMode == FlickrSearchMode.Text &&
                    ContentType == FlickrContentType.PhotosOnly &&
                    IsLargeSizeRequired == false &&
                    IsOriginalSizeRequired == false&&
					 StringUtil.IsWhitespaceOrNullOrBlank(UserId);

            }
        }

        /// <summary>
        /// A blank base query still counts as a query when a user id is set.
        /// </summary>
        public override bool IsQueryEmpty
        {
            get
            {
                return base.IsQueryEmpty && StringUtil.IsWhitespaceOrNullOrBlank(UserId);
            }
        }

        /// <summary>
        /// When only a user id is given, for example abc, this shows "User Id: abc" instead of a
        /// blank query.
        /// </summary>
        public override string QueryForDisplay
        {
            get
            {
                if(StringUtil.IsWhitespaceOrNullOrBlank(base.QueryForDisplay) && !StringUtil.IsWhitespaceOrNullOrBlank(UserId))
                    return "User Id: " + UserId;
                return base.QueryForDisplay;
            }
        }
    }
}
