/*
 * Turns the XML text of web service responses into result objects: a search result with paging
 * figures and two media lists, media width and height, and a user's album URL. Each public method
 * takes the response text and an Exception; a non-null error yields a failed result carrying a
 * message, and the text is then never parsed. Search parsing builds one PhotobucketMedia for each
 * media element and converts its upload time through UnixTimeToDateTime. Exceptions from malformed
 * XML, missing required nodes or unparsable numbers and URIs propagate to the caller rather than
 * becoming a failed result.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Galvitix.Core.Providers.Photobucket.Impl.Results;
using System.Globalization;

namespace Galvitix.Core.Providers.Photobucket.Impl
{
	/// <summary>
	/// Utility class used to parse response results from the web service methods.
	/// </summary>
	internal static class ResultParser
	{

		/// <summary>
		/// Parse the xml string into a usable search result object.
		/// </summary>
        public static SearchResult ParseSearchResult(string resultString, Exception error)
        {
            SearchResult result;
            if (error == null)
            {
			    // The text is not checked for null or empty on this path, so empty or malformed
			    // XML makes XDocument.Parse throw.
			    XDocument document = XDocument.Parse(resultString);
			    
                // First() throws InvalidOperationException when the response has no "result"
                // element at any depth.
                XElement resultElement = document.Descendants("result").First();
                XAttribute page = resultElement.Attribute("page");
                XAttribute perpage = resultElement.Attribute("perpage");
                XAttribute totalpages = resultElement.Attribute("totalpages");
                XAttribute totalresults = resultElement.Attribute("totalresults");

                result = new SearchResult();
                result.Succeeded = true;
                // An absent paging attribute defaults to 0. For example, with no perpage
                // attribute, PerPage is 0. int.Parse here uses the current culture.
                result.Page = page == null ? 0 : int.Parse(page.Value);
                result.PerPage = perpage == null ? 0 : int.Parse(perpage.Value);
                result.TotalPages = totalpages == null ? 0 : long.Parse(totalpages.Value, NumberStyles.Integer);
                result.TotalResults = totalresults == null ? 0 : long.Parse(totalresults.Value, NumberStyles.Integer);

                // This matches media elements at any depth under every "primary" element, not only
                // its direct children.
                var primaryMedia = from item in document.Descendants("primary").Descendants("media")
                                   select item;

                foreach (XElement element in primaryMedia)
                {
                    var media = new PhotobucketMedia();
                    // Every attribute and element read in this block is required: calling Value on
                    // a missing one throws NullReferenceException. Only albumurl may be absent,
                    // which gives a null AlbumUrl; a missing uploaddate gives DateTime.MinValue.
                    media.DescriptionId = element.Attribute("description_id").Value;
                    media.Name = element.Attribute("name").Value;
                    media.Public = int.Parse(element.Attribute("public").Value);
                    media.MediaType = element.Attribute("type").Value;
                    media.UserName = element.Attribute("username").Value;
                    media.BrowseUrl = new Uri(element.Element("browseurl").Value);
                    media.Url = new Uri(element.Element("url").Value);
                    media.AlbumUrl = element.Element("albumurl") == null ? null : new Uri(element.Element("albumurl").Value);
                    media.Thumb = new Uri(element.Element("thumb").Value);
                    media.Description = element.Element("description").Value;
                    media.Title = element.Element("title").Value;
                    media.UploadDate = UnixTimeToDateTime(element.Attribute("uploaddate"));
                    result.PrimaryMedia.Add(media);
                }

                // The same mapping as the primary loop, applied to media under every "secondary"
                // element.
                var secondaryMedia = from item in document.Descendants("secondary").Descendants("media")
                                     select item;

                foreach (XElement element in secondaryMedia)
                {
                    var media = new PhotobucketMedia();
                    media.DescriptionId = element.Attribute("description_id").Value;
                    media.Name = element.Attribute("name").Value;
                    media.Public = int.Parse(element.Attribute("public").Value);
                    media.MediaType = element.Attribute("type").Value;
                    media.UserName = element.Attribute("username").Value;
                    media.BrowseUrl = new Uri(element.Element("browseurl").Value);
                    media.Url = new Uri(element.Element("url").Value);
                    media.AlbumUrl = element.Element("albumurl") == null ? null : new Uri(element.Element("albumurl").Value);
                    media.Thumb = new Uri(element.Element("thumb").Value);
                    media.Description = element.Element("description").Value;
                    media.Title = element.Element("title").Value;
                    media.UploadDate = UnixTimeToDateTime(element.Attribute("uploaddate"));
                    result.SecondaryMedia.Add(media);
                }
            }
            else if (error is System.Security.SecurityException)
            {
                // A SecurityException is reported with a fixed description instead of its own
                // message.
                result = new SearchResult();
                result.StatusDescription = "Security error accessing Photobuck service.";
                result.Succeeded = false;
            }
            else
            {
                result = new SearchResult();
                result.StatusDescription = error.Message;
                result.Succeeded = false;
            }
            return result;
        }

        /// <summary>
        /// Parse the xml string into a usable get media meta data result object.
        /// </summary>
        public static GetMetaDataResult ParseGetMediaMetaData(string resultString, Exception error)
        {
            var result = new GetMetaDataResult();
            if (error == null)
            {
                // A null or empty response with no error is reported as a failure, not parsed.
                if (string.IsNullOrEmpty(resultString))
                {
                    result.Succeeded = false;
                    result.ErrorMessage = "Invalid Media URL";
                }
                else
                {
                    var document = XDocument.Parse(resultString);
                    result.MetaData = new PhotobucketMediaMetaData();
                    // Width and height come from the first "width" and "height" found anywhere
                    // under the first "content" element. A missing one throws
                    // InvalidOperationException.
                    result.MetaData.Width = int.Parse(document.Descendants("content").First().Descendants("width").First().Value);
                    result.MetaData.Height = int.Parse(document.Descendants("content").First().Descendants("height").First().Value);
                }
            }
            else
            {
                result.Succeeded = false;
                result.ErrorMessage = error.Message;
            }
            return result;
        }

        /// <summary>
        /// Parse the xml string into a usable get user information object.
        /// </summary>
        public static GetUserInformationResult ParseGetUserInformation(string resultString, Exception error)
        {
            var result = new GetUserInformationResult();
            if (error == null)
            {
                // As with metadata, a null or empty response counts as a failure and uses the same
                // message text.
                if (string.IsNullOrEmpty(resultString))
                {
                    result.Succeeded = false;
                    result.ErrorMessage = "Invalid Media URL";
                }
                else
                {
                    var document = XDocument.Parse(resultString);
                    // The album URL is kept as the raw string and is not validated or converted to
                    // a Uri.
                    result.AlbumUrl = document.Descendants("content").First().Descendants("album_url").First().Value;
                }
            }
            else
            {
                result.Succeeded = false;
                result.ErrorMessage = error.Message;
            }
            return result;
        }
        
        /// <summary>
        /// Convert the unix time to a .net date time.
        /// </summary>
        private static DateTime UnixTimeToDateTime(XAttribute attribute)
        {
            // A missing or empty attribute gives DateTime.MinValue, which search parsing then
            // stores as the upload date.
            if (attribute == null)
            {
                return DateTime.MinValue;
            }
            var value = attribute.Value;
            if (string.IsNullOrEmpty(value))
            {
                return DateTime.MinValue;
            }
            // The value is parsed with the invariant culture as whole seconds. For example,
            // "86400" gives 1970-01-02 00:00:00.
            var seconds = long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
            // The origin is built without a DateTimeKind, so the returned value has Kind
            // Unspecified even though it counts from the Unix epoch.
            var origin = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return origin.AddSeconds(seconds);
        }
        
	}
}
