/*
 * Searches the DeviantArt RSS backend and maps each feed item into a DeviantArtImage. The request
 * URL is built from the options' ToString. The response is read whole, passed through
 * XmlUtil.SanitizeXmlString and loaded with the XML resolver turned off. Each channel/item is then
 * read through the media and creativeCommons namespace prefixes. Two static tables turn rating
 * text and license URLs into values. The request is synchronous, and any network, XML, date or
 * integer parsing error propagates to the caller and ends the whole search.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.DeviantArt.Impl
{
    internal class DeviantArtFeed
    {
        /// <summary>
        /// These are matched exactly against media:rating text using the dictionary's default
        /// case-sensitive comparer.
        /// </summary>
        private const string RATING_ADULT = "adult";
        private const string RATING_NONADULT = "nonadult";

        /// <summary>
        /// {0} takes the author name read from media:credit.
        /// </summary>
        private const string AUTHOR_URL_FORMAT = "http://{0}.deviantart.com";
        private const string REQUEST_URI_FORMAT = "http://backend.deviantart.com/rss.xml?q={0}";

        /// <summary>
        /// Maps a license URL to a readable name; a URL not listed keeps only its Url, with no
        /// Name.
        /// </summary>
        private static readonly Dictionary<string, string> m_licenses;
        private static readonly Dictionary<string, DeviantArtRating> m_ratings;


        static DeviantArtFeed()
        {
            m_ratings = new Dictionary<string, DeviantArtRating>();
            m_ratings.Add(RATING_ADULT, DeviantArtRating.Adult);
            m_ratings.Add(RATING_NONADULT, DeviantArtRating.NonAdult);

            m_licenses = new Dictionary<string, string>();
            m_licenses.Add("http://creativecommons.org/licenses/by/3.0/", "Attribution License");
            m_licenses.Add("http://creativecommons.org/licenses/by-nd/3.0/", "Attribution-NoDerivs License");
            m_licenses.Add("http://creativecommons.org/licenses/by-nc-nd/3.0/", "Attribution-NonCommercial-NoDerivs License");
            m_licenses.Add("http://creativecommons.org/licenses/by-nc/3.0/", "Attribution-NonCommercial License");
            m_licenses.Add("http://creativecommons.org/licenses/by-nc-sa/3.0/", "Attribution-NonCommercial-ShareAlike License");
            m_licenses.Add("http://creativecommons.org/licenses/by-sa/3.0/", "Attribution-ShareAlike License");
        }

        public IList<DeviantArtImage> Search(DeviantArtFeedSearchOptions searchOptions)
        {
            List<DeviantArtImage> images = new List<DeviantArtImage>();

            // The options object is formatted through its ToString. With the defaults and query
            // "cat" this gives "...rss.xml?q=boost:popular+cat&type=deviation&offset=0".
            string requestUrl = string.Format(REQUEST_URI_FORMAT, searchOptions);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUrl);

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, loading the document does not fetch external resources such as
            // DTDs.
            xmlDoc.XmlResolver = null;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
            // The prefixes registered here must match the prefixes used in the XPath queries
            // below; XPath only resolves them through nsmgr.
            nsmgr.AddNamespace("media", "http://search.yahoo.com/mrss/");
            nsmgr.AddNamespace("creativeCommons", "http://backend.userland.com/creativeCommonsRssModule");

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (StreamReader stream = new StreamReader(responseStream))
                    {
                        xmlDoc.LoadXml(XmlUtil.SanitizeXmlString(stream.ReadToEnd()));
                    }
                }
            }

            // Every item found becomes one image, even when most of its child elements are
            // missing. Absent elements leave the matching image fields at their defaults.
            XmlNodeList xmlNodes = xmlDoc.SelectNodes("//channel/item");
            if (xmlNodes == null)
            {
                return images;
            }

            foreach (XmlNode xmlNode in xmlNodes)
            {
                DeviantArtImage image = new DeviantArtImage();

                XmlNode linkNode = xmlNode.SelectSingleNode("link");
                XmlNode titleNode = xmlNode.SelectSingleNode("title");
                XmlNode creditNode = xmlNode.SelectSingleNode("media:credit", nsmgr);
                XmlNode ratingNode = xmlNode.SelectSingleNode("media:rating", nsmgr);
                XmlNode licenseNode = xmlNode.SelectSingleNode("creativeCommons:license", nsmgr);
                XmlNode copyrightNode = xmlNode.SelectSingleNode("media:copyright", nsmgr);
                XmlNode publishDateNode = xmlNode.SelectSingleNode("pubDate");

                XmlNodeList mediaContentNode = xmlNode.SelectNodes("media:content", nsmgr);
                XmlNodeList mediaThumbnailNode = xmlNode.SelectNodes("media:thumbnail", nsmgr);

                if (titleNode != null)
                {
                    image.Title = titleNode.InnerText;
                }

                if (linkNode != null)
                {
                    image.Link = linkNode.InnerText;
                }

                if (publishDateNode != null)
                {
                    //Example of returned value:  Mon, 09 Mar 2009 21:18:59 PST
                    //The time zone suffix cannot be parsed, so it is dropped
                    string publishDate = publishDateNode.InnerText;
                    publishDate = publishDate.Replace(" PST", string.Empty);
                    publishDate = publishDate.Replace(" PDT", string.Empty);
                    // Parse uses the invariant culture; an unexpected date format throws and
                    // aborts the whole search.
                    image.PublishDate = System.DateTime.Parse(publishDate, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (creditNode != null)
                {
                    image.Author = creditNode.InnerText;
                    image.AuthorUrl = string.Format(AUTHOR_URL_FORMAT, image.Author);
                }

                if (ratingNode != null)
                {
                    // Rating text not in the table becomes Unknown; a missing rating element
                    // leaves Rating unset.
                    image.Rating = m_ratings.ContainsKey(ratingNode.InnerText) ? m_ratings[ratingNode.InnerText] : DeviantArtRating.Unknown;
                }

                if (copyrightNode != null)
                {
                    image.Copyright.Url = copyrightNode.Attributes["url"].Value;
                    image.Copyright.Text = copyrightNode.InnerText;
                }

                // With exactly two thumbnails, the first is also added to Sizes as Small. The last
                // thumbnail, whatever the count, fills Thumbnail. Two thumbnails therefore give
                // one Small size plus a Thumbnail; one thumbnail gives only the Thumbnail.
                if (mediaThumbnailNode != null)
                {
                    if (mediaThumbnailNode.Count == 2)
                    {
                        DeviantArtImageSize iz = new DeviantArtImageSize();
                        iz.Url = mediaThumbnailNode[0].Attributes["url"].Value;
                        iz.Width = int.Parse(mediaThumbnailNode[0].Attributes["width"].Value);
                        iz.Height = int.Parse(mediaThumbnailNode[0].Attributes["height"].Value);
                        iz.Size = DeviantArtSize.Small;

                        image.Sizes.Add(iz);
                    }

                    if (mediaThumbnailNode.Count > 0)
                    {
                        int thumbnailLastIndex = mediaThumbnailNode.Count - 1;

                        image.Thumbnail.Url = mediaThumbnailNode[thumbnailLastIndex].Attributes["url"].Value;
                        image.Thumbnail.Width = int.Parse(mediaThumbnailNode[thumbnailLastIndex].Attributes["width"].Value);
                        image.Thumbnail.Height = int.Parse(mediaThumbnailNode[thumbnailLastIndex].Attributes["height"].Value);
                        image.Thumbnail.Size = DeviantArtSize.Thumbnail;
                    }
                }

                // Each media:content element whose medium is "image" is added as an Original size
                // after any Small entry. Its medium, url, width and height attributes are all read
                // directly, so a missing one throws.
                if (mediaContentNode != null)
                {
                    foreach (XmlNode node in mediaContentNode)
                    {
                        if (node.Attributes["medium"].Value == "image")
                        {
                            DeviantArtImageSize iz = new DeviantArtImageSize();
                            iz.Url = node.Attributes["url"].Value;
                            iz.Width = int.Parse(node.Attributes["width"].Value);
                            iz.Height = int.Parse(node.Attributes["height"].Value);
                            iz.Size = DeviantArtSize.Original;

                            image.Sizes.Add(iz);
                        }
                    }
                }

                // The license URL is stored even when the table has no name for it.
                if (licenseNode != null)
                {
                    image.License.Url = licenseNode.InnerText;
                    if (m_licenses.ContainsKey(image.License.Url))
                    {
                        image.License.Name = m_licenses[image.License.Url];
                    }
                }

                images.Add(image);
            }

            return images;
        }
    }
}
