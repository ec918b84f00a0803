/*
 * Scrapes image search results from Google's HTML result pages into a GoogleImagesSearchResult.
 * Search requests pages in a loop, offsetting each request by the images gathered so far. It pulls
 * each image entry out with m_imageRegex, cleans its URL and title with the static replacement
 * tables, and reads the total count with one of two result-stat patterns. The pattern strings are
 * static and settable, but the Regex fields are built per instance from the strings current at
 * construction. The loop stops once Count images are gathered, on the last page, on an unparsable
 * page number or on a page with no images.
 */
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.Google.Impl
{
    class GoogleImages
    {
        /// <summary>
        /// {0} is filled with the search options' string form and {1} with the absolute offset,
        /// StartIndex plus images collected so far.
        /// </summary>
        private const string REQUEST_URI_FORMAT =
            "http://images.google.com/images?{0}&start={1}&sout=1";

        private static string TOTAL_RESULTS_REGEX = "id=resultStats>About (?<totalResultsAvailable>[0-9,]*) results";
        private static string TOTAL_RESULTS_LAST_RESULT_REGEX = "id=resultStats>Page <span id=\"lowerLimit\">(?<page>[0-9,]*)</span> of about (?<totalResultsAvailable>[0-9,]*) results";
        private static string IMAGE_REGEX = @"\[\""/imgres\?imgurl\\x3d(?<imageUrl>[^\\]*)\\x26imgrefurl\\x3d(?<originalContextUrl>[^\\]*)\\x26usg\\x3d[^\\]*\\x3d\\x26h\\x3d(?<height>[0-9]*)\\x26w\\x3d(?<width>[0-9]*)\\x26sz\\x3d(?<size>[0-9]*)\\x26hl\\x3d[^\\]*\\x26start\\x3d[0-9]*[^\""]*\"",\""\"",\""(?<thumbnailCode>[^\""]*)\"",\""[^\""]*\"",\""(?<thumbnailWidth>[0-9]*)\"",\""(?<thumbnailHeight>[0-9]*)\"",\""(?<title>[^\""]*)\"",\""\"",\""\"",\""[^\""]*\"",\""[^\""]*\"",\""(?<shortUrl>[^\""]*)\""";
        private static string DID_YOU_MEAN_REGEX = "Did you mean: </font><a href=\"[^\"]*\" class=p>(?<suggestion>[^{]*)</a>";
        private static string RELATED_SEARCH_REGEX = "<a[^>]*>(?<search>[^<]*)</a>";
        private static string RELATED_SEARCHES_REGEX = @"Related searches:[\s]*</font>[^<]*<span[^>]*>(?<searches>[^{]*)</span>";

        /// <summary>
        /// Built when a GoogleImages is constructed, so assigning ImageRegex, TotalResultsRegex or
        /// LastResultRegex later only affects instances created afterwards.
        /// </summary>
        private readonly Regex m_imageRegex = new Regex(IMAGE_REGEX);
        private readonly Regex m_totalResultsRegex = new Regex(TOTAL_RESULTS_REGEX);
        private readonly Regex m_totalResultsLastResultRegex = new Regex(TOTAL_RESULTS_LAST_RESULT_REGEX);

        /// <summary>
        /// The title and URL tables are applied by plain string Replace, in dictionary enumeration
        /// order, to every extracted image.
        /// </summary>
        private static readonly Dictionary<string, string> m_googleTitleCodes;
        private static readonly Dictionary<string, string> m_googleUrlCodes;
        private static readonly Dictionary<string, string> m_googleRelatedSearchesCodes;

        /// <summary>
        /// Write-only; replaces the shared pattern string for instances built from now on.
        /// </summary>
        public static string ImageRegex
        {
            set { IMAGE_REGEX = value; }
        }

        public static string LastResultRegex
        {
            set { TOTAL_RESULTS_LAST_RESULT_REGEX = value; }
        }

        public static string TotalResultsRegex
        {
            set { TOTAL_RESULTS_REGEX = value; }
        }

        public static string DidYouMeanRegex
        {
            set { DID_YOU_MEAN_REGEX = value; }
        }

        public static string RelatedSearchRegex
        {
            set { RELATED_SEARCH_REGEX = value; }
        }

        public static string relatedSearchesRegex
        {
            set { RELATED_SEARCHES_REGEX = value; }
        }
        
        static GoogleImages()
        {
            m_googleTitleCodes = new Dictionary<string, string>();
            // The first two title entries are removed outright, and the rest each become a single
            // character; e.g. \x26amp; becomes &.
            m_googleTitleCodes.Add(@"\x3c/b\x3e", string.Empty);
            m_googleTitleCodes.Add(@"\x3cb\x3e", string.Empty);
            m_googleTitleCodes.Add(@"\x26amp;", "&");
            m_googleTitleCodes.Add(@"\x26quot;", "\"");
            m_googleTitleCodes.Add(@"\x26#39;", "'");
            m_googleTitleCodes.Add(@"\x26middot;", ".");
            m_googleTitleCodes.Add(@"\x26lt;", "<");
            m_googleTitleCodes.Add(@"\x26gt;", ">");

            m_googleUrlCodes = new Dictionary<string, string>();
            // Applied to Url after its decoding and to OriginalContextUrl, which gets no other
            // decoding; %2520 becomes %20 and the encoded ? and = become literal.
            m_googleUrlCodes.Add("%2520", "%20");
            m_googleUrlCodes.Add("%3F", "?");
            m_googleUrlCodes.Add("%3D", "=");
            
            m_googleRelatedSearchesCodes = new Dictionary<string, string>();
            m_googleRelatedSearchesCodes.Add("&#39;", "'");
        }
        

        public GoogleImagesSearchResult Search(GoogleImagesSearchOptions searchOptions)
        {
            GoogleImagesSearchResult result = new GoogleImagesSearchResult();

            // start holds the number of images gathered, not a step counter; e.g. Count 30 with 21
            // images per page requests offsets 0 and 21 and ends with 42 images, since nothing
            // trims the result to Count.
            for (int start = 0; start < searchOptions.Count; )
            {
                string requestUriFormat = string.Format(REQUEST_URI_FORMAT, searchOptions, searchOptions.StartIndex + start);

                HttpWebRequest webRequest = (HttpWebRequest) WebRequest.Create(requestUriFormat);

                webRequest.UserAgent = @"Mozilla/5.0 (Windows; U; Windows NT 5.1; en-US) AppleWebKit/533.4 (KHTML, like Gecko) Chrome/5.0.375.86 Safari/533.4";

                string htmlText;

                // GetResponse throws on HTTP or network failure and nothing here catches it, so
                // the exception leaves Search and takes the images from earlier pages with it.
                using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    using (var receiveStream = webResponse.GetResponseStream())
                    {
                        using (var receiveStreamReader = new System.IO.StreamReader(receiveStream))
                        {
                            htmlText = receiveStreamReader.ReadToEnd();
                        }
                    }
                }

                MatchCollection matches = m_imageRegex.Matches(htmlText);

                for (int i = 0; i < matches.Count; i++)
                {
                    Match match = matches[i];
                    GoogleImage image = new GoogleImage();
                    // The captured URL is decoded twice before use, removing two levels of
                    // encoding.
                    image.Url = HttpUtility.UrlDecode(HttpUtility.UrlDecode(match.Groups["imageUrl"].Value));
                    image.Title = match.Groups["title"].Value;
                    // With the default pattern these groups are digit runs that may be empty, in
                    // which case int.Parse throws FormatException and ends the whole search.
                    image.Width = int.Parse(match.Groups["width"].Value);
                    image.Height = int.Parse(match.Groups["height"].Value);
                    image.SizeKB = int.Parse(match.Groups["size"].Value);
                    image.ShortUrl = match.Groups["shortUrl"].Value;
                    image.ThumbnailCode = match.Groups["thumbnailCode"].Value;
                    // The thumbnail link is the tbn: code followed directly by the decoded image
                    // URL.
                    image.ThumbnailUrl = @"http://images.google.com/images?q=tbn:" + image.ThumbnailCode + image.Url;
                    image.ThumbnailWidth = int.Parse(match.Groups["thumbnailWidth"].Value); 
                    image.ThumbnailHeight = int.Parse(match.Groups["thumbnailHeight"].Value);
                    image.OriginalContextUrl = match.Groups["originalContextUrl"].Value;

                    // extract file name
                    int lastSlashIndex = image.Url.LastIndexOf(@"/");

                    // Without a slash FileName stays unset; e.g. .../a/b.jpg gives b.jpg. The name
                    // is taken before the URL code replacements below.
                    if (lastSlashIndex >= 0)
                        image.FileName = image.Url.Substring(lastSlashIndex + 1);

                    foreach (KeyValuePair<string, string> kvp in m_googleUrlCodes)
                    {
                        if (image.Url.Contains(kvp.Key)) image.Url = image.Url.Replace(kvp.Key, kvp.Value);
                        if (image.OriginalContextUrl.Contains(kvp.Key)) image.OriginalContextUrl = image.OriginalContextUrl.Replace(kvp.Key, kvp.Value);
                    }

                    foreach (KeyValuePair<string, string> kvp in m_googleTitleCodes)
                    {
                        if (image.Title.Contains(kvp.Key)) image.Title = image.Title.Replace(kvp.Key, kvp.Value);
                    }

                    result.Images.Add(image);
                }

                // This is the 'About N results' form. Commas and quotes are stripped, so 1,234
                // parses as 1234, and a failed parse logs and stores 0.
                if (m_totalResultsRegex.IsMatch(htmlText))
                {
                    // first result
                    Match totalResultsMatch = m_totalResultsRegex.Match(htmlText);
                    string totalResultsAvailableRaw = totalResultsMatch.Groups["totalResultsAvailable"].Value;
                    int totalResultsAvailable;

                    if (!int.TryParse(totalResultsAvailableRaw.Replace("\"", "").Replace(",", ""), out totalResultsAvailable))
                        if (Log.Error())
                            Log.Error("Failed parsing total results number from google");
                    result.TotalResults = totalResultsAvailable;
                }
                else
                {
                    // not the first result
                    Match totalResultsMatch = m_totalResultsLastResultRegex.Match(htmlText);
                    // If this pattern also fails to match, both groups are empty, the total
                    // becomes 0 and the page parse below fails, ending the loop.
                    string totalResultsAvailableRaw = totalResultsMatch.Groups["totalResultsAvailable"].Value;
                    int totalResultsAvailable;

                    if (!int.TryParse(totalResultsAvailableRaw.Replace("\"", "").Replace(",", ""), out totalResultsAvailable))
                        if (Log.Error())
                            Log.Error("Failed parsing total results number from google");
                    result.TotalResults = totalResultsAvailable;

                    int maxResultNumber;
                    if (!int.TryParse(totalResultsMatch.Groups["page"].Value.Replace("\"", "").Replace(",", ""), out maxResultNumber))
                    {
                        if (Log.Error())
                            Log.Error("Failed parsing last result number from google, breaking...");
                        break;
                    }

                    // The page number times 21 is compared with the total; e.g. page 5 gives 105,
                    // which reaches a total of 100, so the loop ends with this page's images
                    // already kept.
                    int maxResult = maxResultNumber * 21;

                    if (maxResult >= result.TotalResults)
                        break;

                    // there are more results
                }

                // Without this stop, a page with no images would leave start where it is and
                // repeat the same request forever.
                if (matches.Count == 0)
                {
                    if (Log.Error())
                        Log.Error("Search from GoogleImages returned no actual images, breaking...");
                    break;
                }
                // The offset advances by the images actually found, so a page with 18 matches
                // moves the next request by 18 rather than by a fixed amount.
                start = result.Images.Count;
            }

            return result;
        }

        /// <summary>
        /// Returns a new suggestion built from the query on both paths, including null or blank
        /// queries.
        /// </summary>
        public GoogleImagesQuerySuggestion GetQuerySuggestion(string query)
        {
            GoogleImagesQuerySuggestion querySuggestion = new GoogleImagesQuerySuggestion(query);

            if (StringUtil.IsWhitespaceOrNullOrBlank(query))
                return querySuggestion;

            return querySuggestion;
        }
    }
}
