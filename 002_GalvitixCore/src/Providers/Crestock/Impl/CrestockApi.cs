/*
 * Searches the stock-image site by downloading its search results page and scraping it with
 * regular expressions. Search formats the options into the request query string and reads the
 * whole response synchronously. It turns each image match into a CrestockImage with absolute and
 * affiliate URLs and a licence list, then parses the total match count. Both patterns are static
 * and can be replaced through write-only setters, which changes them for every instance.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.Crestock.Impl
{
    internal class CrestockApi
    {
        #region Private vars

        /// <summary>
        /// Every named group read by Search must stay in any replacement pattern; a group name
        /// missing from the pattern gives empty strings, not an error.
        /// </summary>
        private static string IMAGE_REGEX = "href=\\\"(?<imageUrl>[^']*)\\\"[^<]*<img[^>]*onmouseover=\\\"showHoverLayer\\((?<imageId>[0-9]*),'(?<smallUrl>[^']*)','(?<title>[^']*)','(?<owner>[^']*)','(?<description>[^']*)','(?<small>[^']*)','(?<medium>[^']*)','(?<xlarge>[^']*)','(?<vector>[^']*)','(?<flash>[^']*)'[^>]*src=\\\"(?<thumbUrl>[^\\\"]*)\\\"[^>]*>";
        /// <summary>
        /// [0-9]* can match nothing, in which case parsing fails and the total becomes -1.
        /// </summary>
        private static string TOTAL_RESULTS_REGEX = ">(?<totalResults>[0-9]*)[^<]*matches<";

        #endregion


        #region Constructor

        public CrestockApi(string affiliateId)
        {
            m_affiliateId = affiliateId;
        }

        #endregion


        #region Constants

        private const string REQUEST_URI_FORMAT = "http://www.crestock.com/image-keyword/searchresult.aspx?{0}";

        #endregion


        #region Public vars

        private readonly string m_affiliateId;

        /// <summary>
        /// Assigning here replaces the pattern for all later searches in the process, not just for
        /// this instance.
        /// </summary>
        public static string ImageRegex
        {
            set { IMAGE_REGEX = value; }
        }

        public static string TotalResultsRegex
        {
            set { TOTAL_RESULTS_REGEX = value; }
        }

        #endregion


        #region Public methods

        public CrestockSearchResults Search(CrestockApiSearchOptions searchOptions)
        {
            CrestockSearchResults results = new CrestockSearchResults();

            string wsrResult;

            // Send request and get response
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(String.Format(REQUEST_URI_FORMAT, searchOptions));
            // GetResponse throws for failed requests, so network and HTTP errors reach the caller.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        wsrResult = reader.ReadToEnd();
                    }
                }
            }

            // Use Regex to get results
            // Loop through image elements
            foreach (Match match in Regex.Matches(wsrResult, IMAGE_REGEX))
            {
                // Create image object and add to list
                CrestockImage image = new CrestockImage();
                image.SmallUrl = match.Groups["smallUrl"].Value;
                image.Title = match.Groups["title"].Value;
                image.Owner = match.Groups["owner"].Value;
                image.Description = match.Groups["description"].Value;
                image.ThumbnailUrl = match.Groups["thumbUrl"].Value;

                // Format URL
                string url = match.Groups["imageUrl"].Value;
                // Example: a captured "../image/42" becomes "image/42" before the site root is
                // prefixed; every "../" is removed, not only a leading one. The affiliate URL then
                // appends "/", the affiliate id and a closing "/".
                url = url.Replace("../", string.Empty);
                image.Url = "http://www.crestock.com/" + url;

                // Prepare Affiliate URL
                image.AffiliateUrl = image.Url + "/" + m_affiliateId + "/";

                // Licenses
                if (match.Groups["small"].Value == "True")
                {
                    // Groups map to licences as small to L, medium to XL, xlarge to XXL and vector
                    // to V; each is added only when its text is exactly "True", case included.
                    image.Licenses.Add(CrestockLicense.L);
                }
                if (match.Groups["medium"].Value == "True")
                {
                    image.Licenses.Add(CrestockLicense.XL);
                }
                if (match.Groups["xlarge"].Value == "True")
                {
                    image.Licenses.Add(CrestockLicense.XXL);
                }
                if (match.Groups["vector"].Value == "True")
                {
                    image.Licenses.Add(CrestockLicense.V);
                }

                results.Images.Add(image);
            }

            // Find total results value
            Match totalResultsMatch = Regex.Match(wsrResult, TOTAL_RESULTS_REGEX);
            int totalResults;
            // When the pattern finds nothing, the group value is empty and TryParse fails, so -1
            // marks an unknown total and 0 means a parsed zero.
            if (Int32.TryParse(totalResultsMatch.Groups["totalResults"].Value, out totalResults))
            {
                results.TotalResults = totalResults;
            }
            else
            {
                results.TotalResults = -1;
            }

            return results;
        }

        #endregion
    }
}
