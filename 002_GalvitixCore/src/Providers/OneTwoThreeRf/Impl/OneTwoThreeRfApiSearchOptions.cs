using System;
using System.Linq;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    /// <summary>
    /// Search options settings for searching for images on 123RF
    /// </summary>
    internal class OneTwoThreeRfApiSearchOptions
    {
        /// <summary>
        /// These three parameters are always sent, and every other filter is appended only when it
        /// differs from its default.
        /// </summary>
        private const string REQUEST_URI_FORMAT = "keyword={0}&page={1}&perpage={2}";

        /// <summary>
        /// Wiki:[[F:role=keyword,key=page]] (integer 1-1000, default: 1) - Page of results 
        /// </summary>
        public int Page {get;set;}
        /// <summary>
        /// Wiki:[[F:role=keyword,key=perpage]] (integer 1-99, default: 40) - Results to show per page
        /// </summary>
        public int PerPage {get;set;}
        /// <summary>
        /// Wiki:[[F:role=keyword,key=keyword]] The search term
        /// </summary>
        public string Query {get;set;}
        /// <summary>
        /// Wiki: [[F:role=keyword,key=exclude]] Space- or comma-separated keywords that should not appear in image keywords. Results that contain a match to these keywords will be excluded.
        /// </summary>
        public string ExcludeQuery {get;set;}
        /// <summary>
        /// Wiki: [[F:role=keyword,key=contributorid]] Restricts the results to images by the contributor whose ID you specify.
        /// </summary>
        public string ContributorId {get;set;}
        /// <summary>
        /// Wiki: [[F:role=keyword,key=nudity]] (default: false) - Setting this parameter to 1 turns on the adult content filter that prevents nudity-related content from being returned in results. The default behaviour is to not return adult content.
        /// </summary>
        public bool IsAdultFilterOn {get;set;}
        /// <summary>
        /// Wiki: Should we search for images similar to the specified image?
        /// </summary>
        public int? SimilarToImageId {get; set;}
        /// <summary>
        /// Wiki: [[F:role=keyword,key=model_preference]] (default: any) - Filter results by their model preference: restricts results to images that do not require model release, images that require model release, or images that contain recognisable people, property or brands.
        /// </summary>
        public OneTwoThreeRfModel Model {get;set;}
        /// <summary>
        /// Wiki: [[F:role=keyword,key=orderby]] (default: most_downloaded) - Sort the search results by one of the options specified
        /// </summary>
        public OneTwoThreeRfOrderBy OrderBy {get;set;}
        /// <summary>
        /// Wiki: [[F:role=keyword,key=language]] (default: en) - Specify the language in which you want keywords and captions translated to. 
        /// </summary>
        public OneTwoThreeRfLanguage Language {get;set;}
        /// <summary>
        /// Wiki: [[F:role=keyword,key=media_type]] (default: all) - Filter results by the type of media available: restricts results to photos, illustrations,
        ///       vectors or ones containing at least all of the media types specified.
        /// https://www.123rf.com/api/docs/index.php?route=keyword&display=media_type 
        /// </summary>
        public OneTwoThreeRfMediaType MediaType {get;set;}
        /// <summary>
        /// Wiki: [[F:role=keyword,key=orientation]] (default: all) - Filter results by their orientation: landscape, portrait or square.
        /// </summary>
        public OneTwoThreeRfOrientation Orientation {get;set;}
        /// <summary>
        /// Wiki: [[F:role=keyword,key=keyword_match]] (default: all) - Restricts results to images that contain all or any of the keywords specified.
        /// </summary>
        public OneTwoThreeRfKeywordMatch KeywordMatch {get;set;}

        public OneTwoThreeRfApiSearchOptions()
        {
            Page                        = 1;
            Query                       = null;
            PerPage                     = 40;
            ExcludeQuery                = null;
            ContributorId               = null;
            // The adult filter is on by default, so nudity=1 is sent unless a caller turns it off.
            IsAdultFilterOn             = true;
            SimilarToImageId            = null;
            Model                       = OneTwoThreeRfModel.Any;
            OrderBy                     = OneTwoThreeRfOrderBy.Most_Downloaded;
            Language                    = OneTwoThreeRfLanguage.En;
            MediaType                   = OneTwoThreeRfMediaType.All;
            Orientation                 = OneTwoThreeRfOrientation.All;
            KeywordMatch                = OneTwoThreeRfKeywordMatch.All;
        }

        public override string ToString()
        {
            var query = Query;
            // A similarity search replaces the keyword entirely. For example, id 42 sends
            // keyword=similar:42.
            if (SimilarToImageId != null)
            {
                query = string.Format("similar:{0}", SimilarToImageId);
            }
            // Query and ExcludeQuery are inserted without URL encoding, so reserved characters
            // must already be escaped by the caller.
            string searchOptions = string.Format(REQUEST_URI_FORMAT, query, Page, PerPage);
            if (StringUtil.IsWhitespaceOrNullOrBlank(ContributorId) == false)
            {
                searchOptions += "&contributorid=" + ContributorId;
            }
            // Orderby is left out only for Random, so the default Most_Downloaded is still sent
            // explicitly.
            if (OrderBy != OneTwoThreeRfOrderBy.Random)
            {
                // The API values are the lowercased enum names, for example Most_Downloaded
                // becomes most_downloaded.
                searchOptions += "&orderby=" + EnumUtil.EnumToLowerString(OrderBy);
            }
            if (KeywordMatch != OneTwoThreeRfKeywordMatch.All)
            {
                searchOptions += "&keyword_match=" + EnumUtil.EnumToLowerString(KeywordMatch);
            }
            if (MediaType != OneTwoThreeRfMediaType.All)
            {
                searchOptions += "&media_type=" + EnumUtil.EnumToLowerString(MediaType);
            }
            if (Orientation != OneTwoThreeRfOrientation.All)
            {
                searchOptions += "&orientation=" + EnumUtil.EnumToLowerString(Orientation);
            }
            if (Model != OneTwoThreeRfModel.Any)
            {
                searchOptions += "&model_preference=" + EnumUtil.EnumToLowerString(Model);
            }
            if (IsAdultFilterOn)
            {
                searchOptions += "&nudity=" + 1;
            }
            if(StringUtil.IsWhitespaceOrNullOrBlank(ExcludeQuery) == false)
            {
                searchOptions += "&exclude=" + ExcludeQuery;
            }
            if (Language != OneTwoThreeRfLanguage.En)
            {
                searchOptions += "&language=" + EnumUtil.EnumToLowerString(Language);
            }
            return searchOptions;
        }
    }
}
