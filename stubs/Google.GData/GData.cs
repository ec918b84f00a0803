// Replacement of the Google.GData library (stubs/Google.GData), with only the members that
// Galvitix calls: a Picasa Web Albums photo query, read from the service's Atom feed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Xml;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Extensions.MediaRss;

namespace Google.GData.Client
{
    /// <summary>
    /// A text element of an Atom entry (title, summary)
    /// </summary>
    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }

    public class AtomUri
    {
        public string Content { get; set; }
    }

    /// <summary>
    /// An author of an Atom entry
    /// </summary>
    public class AtomPerson
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public AtomUri Uri { get; set; }
    }

    /// <summary>
    /// The query string parameters of a feed request.
    /// </summary>
    public class FeedQuery
    {
        public FeedQuery(string baseUri)
        {
            BaseUri = baseUri;
        }

        public string BaseUri { get; private set; }

        /// <summary>
        /// The full-text query (q)
        /// </summary>
        public string Query { get; set; }

        /// <summary>
        /// The first entry, counted from 1 (start-index); 0 leaves it to the service
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// The most entries to return (max-results); 0 leaves it to the service
        /// </summary>
        public int NumberToRetrieve { get; set; }

        public Uri Uri
        {
            get
            {
                var parameters = new List<string>();
                if (!string.IsNullOrEmpty(Query))
                {
                    parameters.Add("q=" + System.Uri.EscapeDataString(Query));
                }
                if (StartIndex > 0)
                {
                    parameters.Add("start-index=" + StartIndex.ToString(CultureInfo.InvariantCulture));
                }
                if (NumberToRetrieve > 0)
                {
                    parameters.Add("max-results=" + NumberToRetrieve.ToString(CultureInfo.InvariantCulture));
                }
                return new Uri(parameters.Count == 0 ? BaseUri : BaseUri + "?" + string.Join("&", parameters.ToArray()));
            }
        }
    }
}

namespace Google.GData.Extensions
{
    /// <summary>
    /// An element whose data is in its attributes.
    /// </summary>
    public class SimpleElement
    {
        public SimpleElement()
        {
            Attributes = new SortedList();
        }

        public SortedList Attributes { get; private set; }

        internal void ReadAttributes(XmlElement element)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                Attributes[attribute.LocalName] = attribute.Value;
            }
        }
    }
}

namespace Google.GData.Extensions.MediaRss
{
    public class MediaThumbnail : SimpleElement
    {
    }

    public class MediaContent : SimpleElement
    {
    }

    /// <summary>
    /// The media:group of an entry: its thumbnails and its content.
    /// </summary>
    public class MediaGroup
    {
        public MediaGroup()
        {
            Thumbnails = new List<MediaThumbnail>();
        }

        public List<MediaThumbnail> Thumbnails { get; private set; }
        public MediaContent Content { get; set; }
    }
}

namespace Google.GData.Photos
{
    public class PhotoQuery : FeedQuery
    {
        public PhotoQuery(string baseUri)
            : base(baseUri)
        {
        }
    }

    /// <summary>
    /// The Picasa Web Albums data service
    /// </summary>
    public class PicasaService
    {
        private const string ATOM = "http://www.w3.org/2005/Atom";
        private const string OPEN_SEARCH = "http://a9.com/-/spec/opensearchrss/1.0/";
        private const string MEDIA = "http://search.yahoo.com/mrss/";

        public PicasaService(string applicationName)
        {
            ApplicationName = applicationName;
        }

        public string ApplicationName { get; private set; }

        /// <summary>
        /// Requests the feed the query asks for.
        /// </summary>
        public PicasaFeed Query(PhotoQuery query)
        {
            // Any HTTP failure comes out as the WebException that GetResponse throws, where the
            // library raises a GDataRequestException instead.
            var request = (HttpWebRequest)WebRequest.Create(query.Uri);
            request.UserAgent = ApplicationName;
            var document = new XmlDocument { XmlResolver = null };
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                document.Load(stream);
            }

            var namespaces = new XmlNamespaceManager(document.NameTable);
            namespaces.AddNamespace("atom", ATOM);
            namespaces.AddNamespace("openSearch", OPEN_SEARCH);
            namespaces.AddNamespace("media", MEDIA);

            var feed = new PicasaFeed();
            XmlNode totalResults = document.SelectSingleNode("/atom:feed/openSearch:totalResults", namespaces);
            if (totalResults != null)
            {
                feed.TotalResults = int.Parse(totalResults.InnerText, CultureInfo.InvariantCulture);
            }

            foreach (XmlElement entryElement in document.SelectNodes("/atom:feed/atom:entry", namespaces))
            {
                feed.Entries.Add(ReadEntry(entryElement, namespaces));
            }
            return feed;
        }

        private static PicasaEntry ReadEntry(XmlElement element, XmlNamespaceManager namespaces)
        {
            var entry = new PicasaEntry();
            entry.Title.Text = Text(element, "atom:title", namespaces);
            entry.Summary.Text = Text(element, "atom:summary", namespaces);

            var alternate = (XmlElement)element.SelectSingleNode("atom:link[@rel='alternate']", namespaces);
            entry.AlternateUri.Content = alternate == null ? null : alternate.GetAttribute("href");

            string published = Text(element, "atom:published", namespaces);
            if (published != null)
            {
                entry.Published = DateTime.Parse(published, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            }

            foreach (XmlElement author in element.SelectNodes("atom:author", namespaces))
            {
                entry.Authors.Add(new AtomPerson
                {
                    Name = Text(author, "atom:name", namespaces),
                    Email = Text(author, "atom:email", namespaces),
                    Uri = new AtomUri { Content = Text(author, "atom:uri", namespaces) }
                });
            }

            var group = (XmlElement)element.SelectSingleNode("media:group", namespaces);
            if (group != null)
            {
                entry.Media = new MediaGroup();
                foreach (XmlElement thumbnailElement in group.SelectNodes("media:thumbnail", namespaces))
                {
                    var thumbnail = new MediaThumbnail();
                    thumbnail.ReadAttributes(thumbnailElement);
                    entry.Media.Thumbnails.Add(thumbnail);
                }

                var contentElement = (XmlElement)group.SelectSingleNode("media:content", namespaces);
                if (contentElement != null)
                {
                    entry.Media.Content = new MediaContent();
                    entry.Media.Content.ReadAttributes(contentElement);
                }
            }
            return entry;
        }

        private static string Text(XmlElement element, string path, XmlNamespaceManager namespaces)
        {
            XmlNode node = element.SelectSingleNode(path, namespaces);
            return node == null ? null : node.InnerText;
        }
    }

    public class PicasaFeed
    {
        public PicasaFeed()
        {
            Entries = new List<PicasaEntry>();
        }

        /// <summary>
        /// A List of PicasaEntry in this stub, while the library's feed exposes an
        /// AtomEntryCollection of AtomEntry that callers cast to PicasaEntry; code that calls List
        /// members on it builds only against this stub.
        /// </summary>
        public List<PicasaEntry> Entries { get; private set; }

        /// <summary>
        /// The number of entries the service has for the query
        /// </summary>
        public int TotalResults { get; set; }
    }

    public class PicasaEntry
    {
        public PicasaEntry()
        {
            Title = new AtomTextConstruct();
            Summary = new AtomTextConstruct();
            AlternateUri = new AtomUri();
            Authors = new List<AtomPerson>();
        }

        public AtomTextConstruct Title { get; private set; }
        public AtomTextConstruct Summary { get; private set; }
        public AtomUri AlternateUri { get; private set; }
        public DateTime Published { get; set; }
        public List<AtomPerson> Authors { get; private set; }

        /// <summary>
        /// Null when the entry has no media:group
        /// </summary>
        public MediaGroup Media { get; set; }
    }
}
