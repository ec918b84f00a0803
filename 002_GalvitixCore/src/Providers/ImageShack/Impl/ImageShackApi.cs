namespace Galvitix.Core.Providers.ImageShack.Impl
{
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Web;

    using Galvitix.Core;
    using Galvitix.Core.Logging;
    using Galvitix.Core.Utils;

    /// <summary>
    /// Scrapes the search page's HTML with regular expressions. The instance regexes are built from
    /// the static pattern strings when an instance is created, so pattern setters affect only
    /// instances created afterwards.
    /// </summary>
    internal class ImageShackApi
    {
        /// <summary>
        /// The format of the search request url.
        /// </summary>
        private const string REQUEST_URI_FORMAT = "http://imageshack.us/new_search.php?q={0}&page={1}";
        
        /// <summary>
        /// Gets or set the regex to retrieve total results available.
        /// </summary>
        public static string TotalResultsRegex { set { TOTAL_RESULTS_REGEX = value; } }

        /// <summary>
        /// Gets or set the regex to retrieve last result links.
        /// </summary>
        public static string LastResultRegex { set { TOTAL_RESULTS_LAST_RESULT_REGEX = value; } }

        /// <summary>
        /// Gets or set the regex to retrieve images.
        /// </summary>
        public static string ImageRegex { set { IMAGE_REGEX = value; } }

        /// <summary>
        /// Gets or set the regex to retrieve "Did you mean" links.
        /// </summary>
        public static string DidYouMeanRegex { set { DID_YOU_MEAN_REGEX = value; } }

        /// <summary>
        /// Gets or set the regex to retrieve a single related search link.
        /// </summary>
        public static string RelatedSearchRegex { set { RELATED_SEARCH_REGEX = value; } }

        /// <summary>
        /// Gets or set the regex to retrieve related searches links.
        /// </summary>
        public static string relatedSearchesRegex { set { RELATED_SEARCHES_REGEX = value; } }

        /// <summary>
        /// The regex to retrieve total of results on Google Images (See http://code.google.com/apis/ajaxsearch/documentation/#fonje).
        /// </summary>
        private static string TOTAL_RESULTS_REGEX = "id=resultStats>About (?<totalResultsAvailable>[0-9,]*) results";

        /// <summary>
        /// Matches the result-stats text that carries a page number, capturing that page and the
        /// total. Both captures allow thousands separators.
        /// </summary>
        private static string TOTAL_RESULTS_LAST_RESULT_REGEX = "id=resultStats>Page <span id=\"lowerLimit\">(?<page>[0-9,]*)</span> of about (?<totalResultsAvailable>[0-9,]*) results";

        /// <summary>
        /// The regex to retrieve a single image (See http://code.google.com/apis/ajaxsearch/documentation/#fonje).
        /// </summary>
        private static string IMAGE_REGEX = "<a[^>]*\\\"width:140px;height:140px;float:left;\\\"href='(?<imageUrl>[^']*)'[^<]*<img[^>]*src='(?<ThumbnailUrl>[^']*)'"; 

        /// <summary>
        /// The regex to retrieve all "Did you mean" links (See http://code.google.com/apis/ajaxsearch/documentation/#fonje).
        /// </summary>
        private static string DID_YOU_MEAN_REGEX = "Did you mean: </font><a href=\"[^\"]*\" class=p>(?<suggestion>[^{]*)</a>";

        /// <summary>
        /// The regex to retrieve a single "Related search" link (See http://code.google.com/apis/ajaxsearch/documentation/#fonje).
        /// </summary>
        private static string RELATED_SEARCH_REGEX = "<a[^>]*>(?<search>[^<]*)</a>";
        
        /// <summary>
        /// The regex to retrieve all "Related searches" links (See http://code.google.com/apis/ajaxsearch/documentation/#fonje).
        /// </summary>
        private static string RELATED_SEARCHES_REGEX = "Related searches:[\\s]*</font>[^<]*<span[^>]*>(?<searches>[^{]*)</span>";

        /// <summary>
        /// Codes to replace in suggested search from response.
        /// </summary>
        private static readonly Dictionary<string, string> m_googleTitleCodes;
        
        /// <summary>
        /// Codes to replace in url.
        /// </summary>
        private static readonly Dictionary<string, string> m_googleUrlCodes;
        
        /// <summary>
        /// Codes to replace in related searches.
        /// </summary>
        private static readonly Dictionary<string, string> m_googleRelatedSearchesCodes;

        /// <summary>
        /// Static initializer for the ImageShack API class.
        /// </summary>
        static ImageShackApi()
        {
            // The keys are verbatim strings, so the backslash sequences are matched as literal
            // text, not as C# escapes.
            m_googleTitleCodes = new Dictionary<string, string>();
            m_googleTitleCodes.Add(@"\x3c/b\x3e", string.Empty);
            m_googleTitleCodes.Add(@"\x3cb\x3e", string.Empty);
            m_googleTitleCodes.Add(@"\x26amp;", "&");
            m_googleTitleCodes.Add(@"\x26quot;", "\"");
            m_googleTitleCodes.Add(@"\x26#39;", "'");
            m_googleTitleCodes.Add(@"\x26middot;", ".");
            m_googleTitleCodes.Add(@"\x26lt;", "<");
            m_googleTitleCodes.Add(@"\x26gt;", ">");

            m_googleUrlCodes = new Dictionary<string, string>();
            // %2520 is a space encoded twice; it is reduced to a single encoding.
            m_googleUrlCodes.Add("%2520", "%20");
            m_googleUrlCodes.Add("%3F", "?");
            m_googleUrlCodes.Add("%3D", "=");

            m_googleRelatedSearchesCodes = new Dictionary<string, string>();
            // &#39; is the numeric HTML entity for an apostrophe.
            m_googleRelatedSearchesCodes.Add(@"&#39;", "'");
        }

        /// <summary>
        /// The regex to retrieve a single image.
        /// </summary>
        private readonly Regex m_imageRegex = new Regex(IMAGE_REGEX);

        /// <summary>
        /// The regex to retrieve total of results.
        /// </summary>
        private readonly Regex m_totalResultsRegex = new Regex(TOTAL_RESULTS_REGEX);

        /// <summary>
        /// The regex to retrieve total of results for the last page of results.
        /// </summary>
        private readonly Regex m_totalResultsLastResultRegex = new Regex(TOTAL_RESULTS_LAST_RESULT_REGEX);

        /// <summary>
        /// Performs a images search on ImageShack.
        /// </summary>
        /// <param name="searchOptions">The search options.</param>
        /// <returns>List of images.</returns>
        public ImageShackImagesSearchResult Search(ImageShackApiSearchOptions searchOptions)
        {
            ImageShackImagesSearchResult images = new ImageShackImagesSearchResult();

            // The loop requests the pages from searchOptions.Page on until the gathered count
            // reaches searchOptions.Count, or breaks at a page without images.
            int page = searchOptions.Page;
            for (int currentResultsCount = 0; currentResultsCount < searchOptions.Count; page++)
            {
                // Build the request url
                string requestUri = string.Format(REQUEST_URI_FORMAT, searchOptions, page);
                HttpWebRequest requestor = (HttpWebRequest)HttpWebRequest.Create(requestUri);
                requestor.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 5.1; en-US) AppleWebKit/533.4 (KHTML, like Gecko) Chrome/5.0.375.86 Safari/533.4";

                string content;
                // Response, stream and reader are disposed in turn. GetResponse throws
                // WebException on HTTP errors, and this method does not catch it.
                using (HttpWebResponse response = (HttpWebResponse)requestor.GetResponse())
                {
                    using (Stream contentStream = response.GetResponseStream())
                    {
                        // Without an explicit encoding, the reader decodes as UTF-8 unless a byte
                        // order mark says otherwise, whatever charset the response declares.
                        using (StreamReader reader = new StreamReader(contentStream))
                        {
                            content = reader.ReadToEnd();
                        }
                    }
                }

                // Extract informations from response
                MatchCollection imagesMatches = m_imageRegex.Matches(content);
                for (int i = 0; i < imagesMatches.Count; i++)
                {
                    Match imageMatch = imagesMatches[i];

                    ImageShackImage img = new ImageShackImage();
                    img.Url = imageMatch.Groups["imageUrl"].Value;
                    // The scraped links carry no dimensions. The 140 matches the width and height
                    // fixed in the anchor style that the image regex requires.
                    img.Width = 140;
                    img.Height = 140;
                    img.ThumbnailUrl = imageMatch.Groups["ThumbnailUrl"].Value;
                    img.ThumbnailWidth = 140;
                    img.ThumbnailHeight = 140;
                    images.Images.Add(img);
                }

                Regex.Match(content, TOTAL_RESULTS_REGEX);

                // This is the number of images gathered so far, not a count reported by the site.
                images.TotalResults = images.Images.Count;

                // A page without images is the end of the results.
                if (imagesMatches.Count == 0)
                {
                    if (Log.Error())
                    {
                        Log.Error("Search from GoogleImages returned no actual images, breaking...");
                    }
                    break;
                }

                currentResultsCount = images.Images.Count;
            }

            return images;
        }
    }
}
