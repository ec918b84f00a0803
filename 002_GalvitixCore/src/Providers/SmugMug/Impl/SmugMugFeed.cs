namespace Galvitix.Core.Providers.SmugMug.Impl
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Xml;

    internal class SmugMugFeed
    {
        private const string REQUEST_URI = "http://www.smugmug.com/hack/feed.mg?{0}";
        /// <summary>
        /// Captures the first http link in a description that starts with a paragraph and an
        /// anchor; the match becomes the author URL.
        /// </summary>
        private static readonly Regex m_urlRegex;
        /// <summary>
        /// Maps size codes found in image URLs to sizes; codes not listed here are treated as
        /// Medium.
        /// </summary>
        private static readonly Dictionary<string, SmugMugSize> m_imageSizes;

        static SmugMugFeed()
        {
            m_urlRegex = new Regex("<p><a href=\\\"(?<authorUrl>http://[^\\\"]*)\\\"");
            m_imageSizes = new Dictionary<string, SmugMugSize>();
            m_imageSizes.Add("Ti", SmugMugSize.Tiny);
            m_imageSizes.Add("Th", SmugMugSize.Thumb);
            m_imageSizes.Add("S", SmugMugSize.Small);
            m_imageSizes.Add("M", SmugMugSize.Medium);
            m_imageSizes.Add("L", SmugMugSize.Large);
            m_imageSizes.Add("XL", SmugMugSize.XLarge);
            m_imageSizes.Add("X2", SmugMugSize.X2Large);
            m_imageSizes.Add("X3", SmugMugSize.X3Large);
            m_imageSizes.Add("O", SmugMugSize.Original);
        }

        /// <summary>
        /// Blocks on the HTTP request; network, XML and number-parse errors propagate to the
        /// caller, except when reading fileSize.
        /// </summary>
        public IList<SmugMugImage> Search(SmugMugFeedSearchOptions searchOptions)
        {
            var results = new List<SmugMugImage>();

            // string.Format uses the options object's ToString as the query string.
            string uri = string.Format(REQUEST_URI, searchOptions);
            var request = (HttpWebRequest) WebRequest.Create(uri);
            request.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 5.1; en-US) AppleWebKit/533.4 (KHTML, like Gecko) Chrome/5.0.375.86 Safari/533.4";
            var document = new XmlDocument();
            // With a null resolver, the loader does not fetch external DTDs or entities referenced
            // by the feed.
            document.XmlResolver = null;
            var namespaceManager = new XmlNamespaceManager(document.NameTable);
            // Registers the prefix so the media: XPath queries below resolve to the Media RSS
            // namespace.
            namespaceManager.AddNamespace("media", "http://search.yahoo.com/mrss/");

            using (var response = (HttpWebResponse) request.GetResponse())
            {
                using (Stream stream = response.GetResponseStream())
                {
                    document.Load(stream);
                }
            }

            XmlNodeList nodes = document.SelectNodes("rss/channel/item");
            if (nodes == null)
            {
                return results;
            }

            foreach (XmlNode node in nodes)
            {
                var image = new SmugMugImage();
                XmlNode linkNode = node.SelectSingleNode("link");
                XmlNode titleNode = node.SelectSingleNode("title");
                XmlNode descriptionNode = node.SelectSingleNode("description");
                XmlNode pubDateNode = node.SelectSingleNode("pubDate");
                XmlNode creditNode = node.SelectSingleNode("media:credit", namespaceManager);
                XmlNode copyrightNode = node.SelectSingleNode("media:copyright", namespaceManager);
                XmlNode thumbnailNode = node.SelectSingleNode("media:thumbnail", namespaceManager);
                if (linkNode != null)
                {
                    image.Link = linkNode.InnerText;
                }
                if (titleNode != null)
                {
                    image.Title = titleNode.InnerText;
                }
                if (creditNode != null)
                {
                    image.Author = creditNode.InnerText;
                }
                if (descriptionNode != null)
                {
                    image.Description = descriptionNode.InnerText;
                    // An unmatched group yields an empty string, so AuthorUrl is empty rather than
                    // null when the description has no such link.
                    image.AuthorUrl = m_urlRegex.Match(image.Description).Groups["authorUrl"].Value;
                }
                if (pubDateNode != null)
                {
                    // The invariant culture makes RSS date text parse the same whatever the
                    // machine's locale; unparseable text throws.
                    image.PublishDate = DateTime.Parse(pubDateNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (copyrightNode != null)
                {
                    image.Copyright.Url = copyrightNode.Attributes["url"].Value;
                    image.Copyright.Text = copyrightNode.InnerText;
                }
                if (thumbnailNode != null)
                {
                    image.Thumbnail.Url = thumbnailNode.Attributes["url"].Value;
                    image.Thumbnail.Width = int.Parse(thumbnailNode.Attributes["width"].Value);
                    image.Thumbnail.Height = int.Parse(thumbnailNode.Attributes["height"].Value);
                }

                XmlNode groupNode = node.SelectSingleNode("media:group", namespaceManager);
                if (groupNode != null)
                {
                    XmlNodeList sizeNodes = groupNode.SelectNodes("media:content", namespaceManager);
                    if (sizeNodes == null)
                    {
                        return results;
                    }
                    foreach (XmlNode sizeNode in sizeNodes)
                    {
                        var size = new SmugMugImageSize();
                        size.Url = sizeNode.Attributes["url"].Value;
                        // A missing fileSize attribute throws on .Value and is caught, leaving
                        // SizeKb unset; text that fails to parse gives 0. Integer division rounds
                        // down: 2,500,000 bytes gives 2441 KB.
                        try
                        {
                            int fileSize;
                            int.TryParse(sizeNode.Attributes["fileSize"].Value, out fileSize);
                            size.SizeKb = fileSize/1024;
                        }
                        catch (Exception)
                        {
                        }
                        size.Width = int.Parse(sizeNode.Attributes["width"].Value);
                        size.Height = int.Parse(sizeNode.Attributes["height"].Value);

                        // try to find out which size it is
                        int lastDotIndex = size.Url.LastIndexOf('.');
                        int lastHyphenIndex = size.Url.LastIndexOf('-');
                        var url_temp = size.Url.Substring(0, lastHyphenIndex);

                        // The code is the text after the last hyphen, unless the part between the
                        // last two hyphens is at most two characters long. For example,
                        // my-photo-L.jpg gives L because photo is longer, while photo-XL-1.jpg
                        // gives XL.
                        string sizetype;
                        if (url_temp.Contains("-"))
                        {
                            int secondLastHyphenIndex = url_temp.LastIndexOf('-');
                            // This test holds when at most two characters lie between the last two
                            // hyphens.
                            if (lastHyphenIndex <= secondLastHyphenIndex + 3)
                                sizetype = size.Url.Substring(secondLastHyphenIndex + 1, lastHyphenIndex - secondLastHyphenIndex - 1);
                            else
                                sizetype = size.Url.Substring(lastHyphenIndex + 1, lastDotIndex - lastHyphenIndex - 1);
                        }
                        else
                        {
                            sizetype = size.Url.Substring(lastHyphenIndex + 1, lastDotIndex - lastHyphenIndex - 1);
                        }
                        // Unknown codes fall back to Medium.
                        size.Size = (m_imageSizes.ContainsKey(sizetype) ? m_imageSizes[sizetype] : SmugMugSize.Medium);

                        image.Sizes.Add(size);
                    }
                }

                results.Add(image);
            }

            return results;
        }
    }
}
