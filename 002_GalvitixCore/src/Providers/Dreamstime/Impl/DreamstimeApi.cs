/*
 * Sends one search request to the Dreamstime XML API and maps the reply into
 * DreamstimeSearchResults. The request address is the string form of DreamstimeApiSearchOptions.
 * The whole response is loaded into an XmlDocument, and the total count, the search URL and each
 * item's fields are then read with XPath.
 */
using System.Net;
using System.Xml;

namespace Galvitix.Core.Providers.Dreamstime.Impl
{
    internal class DreamstimeApi
    {
        #region Public Instance Methods

        /// <summary>
        /// Network and XML parsing errors are not caught and reach the caller. A missing or
        /// unparsable node leaves the matching field at its initial value. For example, a
        /// totalResults text of "abc" fails int.TryParse and TotalResults keeps its initial value.
        /// </summary>
        public DreamstimeSearchResults Search(DreamstimeApiSearchOptions searchOptions)
        {
            XmlDocument responseXml    = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the response are not
            // fetched while loading.
            responseXml.XmlResolver    = null;
            DreamstimeSearchResults searchResults = new DreamstimeSearchResults();

            // Requset server and get response
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(searchOptions.ToString());

            // Both the response and its stream are disposed by using even when loading the XML
            // throws.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (System.IO.Stream stream = response.GetResponseStream())
                {
                    responseXml.Load(stream);
                }
            }
                       
            // Get total results
            XmlNode totalResultsNode = responseXml.SelectSingleNode("//result/totalResults");

            if (totalResultsNode != null)
            {
                int totalResults;

                if (int.TryParse(totalResultsNode.InnerText, out totalResults))
                {
                    searchResults.TotalResults = totalResults;
                }
            }

            // Search Url
            XmlNode searchUrlNode = responseXml.SelectSingleNode("//result/searchURL");

            if (searchUrlNode != null)
            {
                searchResults.SearchUrl = searchUrlNode.InnerText;
            }

            // Get pictures
            XmlNodeList picturesNodes = responseXml.SelectNodes("//result/items/item");

            if (picturesNodes == null)
            {
                return searchResults;
            }
            
            // Child lookups are relative to each item. Every item produces one image even if all
            // its fields are missing, so Images holds one entry per item element.
            foreach (XmlNode pictureNode in picturesNodes)
            {
                DreamstimeImage image = new DreamstimeImage();
                
                XmlNode titleNode            = pictureNode.SelectSingleNode("title");
                XmlNode idNode               = pictureNode.SelectSingleNode("imageID");
                XmlNode urlNode              = pictureNode.SelectSingleNode("imageURL");
                XmlNode downloadsNode        = pictureNode.SelectSingleNode("downloads");
                XmlNode largeThumbnailNode   = pictureNode.SelectSingleNode("largeThumb");
                XmlNode mediumThumbnailNode  = pictureNode.SelectSingleNode("mediumThumb");

                // Title
                if (titleNode != null)
                {
                    image.Title = titleNode.InnerText;
                }

                // Id
                if (idNode != null)
                {
                    int id;

                    // A non-numeric id leaves Id at its default value instead of failing the whole
                    // search.
                    if (int.TryParse(idNode.InnerText, out id))
                    {
                        image.Id = id;
                    }
                }

                // Url
                if (urlNode != null)
                {
                    image.Url = urlNode.InnerText;
                }
                
                // Downloads Count
                if (downloadsNode != null)
                {
                    int downloads;

                    // The download count is parsed the same tolerant way as the id.
                    if (int.TryParse(downloadsNode.InnerText, out downloads))
                    {
                        image.Downloads = downloads;
                    }
                }

                // Large Thumbnail
                if (largeThumbnailNode != null)
                {
                    image.LargeThumgnailUrl = largeThumbnailNode.InnerText;
                }

                // Medium Thumbnail
                if (mediumThumbnailNode != null)
                {
                    image.MediumThumbnailUrl = mediumThumbnailNode.InnerText;
                }

                searchResults.Images.Add(image);
            }

            return searchResults;
        }

        #endregion Public Instance Methods
    }
}
