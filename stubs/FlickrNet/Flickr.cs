// Replacement of the FlickrNet library (stubs/FlickrNet): the Flickr REST client, with only the
// members that Galvitix calls. It sends flickr.photos.search and reads Flickr's REST XML reply.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Xml;

namespace FlickrNet
{
    /// <summary>
    /// A client of the Flickr REST API, which signs nothing: the API key is sent as it is.
    /// </summary>
    public class Flickr
    {
        private const string REST_URL = "http://api.flickr.com/services/rest/";

        private readonly string m_apiKey;

        public Flickr(string apiKey)
        {
            m_apiKey = apiKey;
        }

        /// <summary>
        /// Calls flickr.photos.search.
        /// </summary>
        /// <exception cref="FlickrException">The service answered with an error</exception>
        public Photos PhotosSearch(PhotoSearchOptions options)
        {
            var parameters = new Dictionary<string, string>();
            parameters["method"] = "flickr.photos.search";
            parameters["api_key"] = m_apiKey;
            options.AddTo(parameters);

            var query = new List<string>();
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                query.Add(parameter.Key + "=" + Uri.EscapeDataString(parameter.Value));
            }

            var request = (HttpWebRequest)WebRequest.Create(REST_URL + "?" + string.Join("&", query.ToArray()));
            var document = new XmlDocument { XmlResolver = null };
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                document.Load(stream);
            }

            XmlElement rsp = document.DocumentElement;
            if (rsp == null || rsp.GetAttribute("stat") != "ok")
            {
                XmlElement error = rsp == null ? null : rsp["err"];
                // A failure throws a plain FlickrException that carries only the reply's message.
                // The library throws FlickrApiException here, which also carries the error code.
                throw new FlickrException(error == null ? "No reply" : error.GetAttribute("msg"));
            }

            return new Photos(rsp["photos"]);
        }
    }

    public class FlickrException : Exception
    {
        public FlickrException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The extra photo fields a search asks for.
    /// </summary>
    [Flags]
    public enum PhotoSearchExtras
    {
        None = 0,
        /// <summary>
        /// This stub has only None and All, and All always asks for one fixed list of extras. The
        /// library's enum has a flag for each extra, so a single extra cannot be requested here.
        /// </summary>
        All = 1
    }

    /// <summary>
    /// Whether photos must carry any or all of the tags (tag_mode).
    /// </summary>
    public enum FlickrTagMode
    {
        AnyTag,
        AllTags
    }

    /// <summary>
    /// The order of the results (sort).
    /// </summary>
    public enum FlickrSortOrder
    {
        Relevance,
        InterestingnessDescending,
        DatePostedDescending
    }

    /// <summary>
    /// The kind of photos searched for (content_type).
    /// </summary>
    public enum FlickrContentType
    {
        PhotosOnly,
        All
    }

    /// <summary>
    /// The parameters of flickr.photos.search.
    /// </summary>
    public class PhotoSearchOptions
    {
        private readonly List<int> m_licenses = new List<int>();

        public PhotoSearchOptions()
        {
            MinTakenDate = DateTime.MinValue;
            MaxTakenDate = DateTime.MaxValue;
            MinUploadDate = DateTime.MinValue;
            MaxUploadDate = DateTime.MaxValue;
            Page = 1;
            PerPage = 100;
        }

        public string Text { get; set; }
        public string Tags { get; set; }
        public string UserId { get; set; }
        public DateTime MinTakenDate { get; set; }
        public DateTime MaxTakenDate { get; set; }
        public DateTime MinUploadDate { get; set; }
        public DateTime MaxUploadDate { get; set; }
        public FlickrTagMode TagMode { get; set; }
        public FlickrSortOrder SortOrder { get; set; }
        public FlickrContentType ContentType { get; set; }
        public PhotoSearchExtras Extras { get; set; }

        /// <summary>
        /// The page of results, counted from 1
        /// </summary>
        public int Page { get; set; }

        public int PerPage { get; set; }

        public void AddLicense(int license)
        {
            if (!m_licenses.Contains(license))
            {
                m_licenses.Add(license);
            }
        }

        internal void AddTo(IDictionary<string, string> parameters)
        {
            AddIfSet(parameters, "text", Text);
            AddIfSet(parameters, "tags", Tags);
            AddIfSet(parameters, "user_id", UserId);
            AddIfSet(parameters, "min_taken_date", MinTakenDate);
            AddIfSet(parameters, "max_taken_date", MaxTakenDate);
            AddIfSet(parameters, "min_upload_date", MinUploadDate);
            AddIfSet(parameters, "max_upload_date", MaxUploadDate);
            parameters["tag_mode"] = TagMode == FlickrTagMode.AllTags ? "all" : "any";
            parameters["sort"] = SortOrder == FlickrSortOrder.InterestingnessDescending ? "interestingness-desc"
                : SortOrder == FlickrSortOrder.DatePostedDescending ? "date-posted-desc" : "relevance";
            parameters["content_type"] = ContentType == FlickrContentType.All ? "7" : "1";
            if (m_licenses.Count > 0)
            {
                parameters["license"] = string.Join(",", m_licenses.ConvertAll(l => l.ToString(CultureInfo.InvariantCulture)).ToArray());
            }
            if ((Extras & PhotoSearchExtras.All) != 0)
            {
                parameters["extras"] = "license,date_upload,date_taken,owner_name,original_format,o_dims,url_t,url_s,url_m,url_l,url_o";
            }
            parameters["page"] = Page.ToString(CultureInfo.InvariantCulture);
            parameters["per_page"] = PerPage.ToString(CultureInfo.InvariantCulture);
        }

        private static void AddIfSet(IDictionary<string, string> parameters, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                parameters[name] = value;
            }
        }

        private static void AddIfSet(IDictionary<string, string> parameters, string name, DateTime value)
        {
            if (value != DateTime.MinValue && value != DateTime.MaxValue)
            {
                parameters[name] = value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// One page of search results.
    /// </summary>
    public class Photos
    {
        internal Photos(XmlElement photos)
        {
            var collection = new List<Photo>();
            if (photos != null)
            {
                TotalPhotos = long.Parse(photos.GetAttribute("total"), CultureInfo.InvariantCulture);
                foreach (XmlElement photo in photos.GetElementsByTagName("photo"))
                {
                    collection.Add(new Photo(photo));
                }
            }
            PhotoCollection = collection.ToArray();
        }

        public Photo[] PhotoCollection { get; private set; }

        /// <summary>
        /// The number of photos the service has for the search
        /// </summary>
        public long TotalPhotos { get; private set; }
    }

    /// <summary>
    /// A photo of the results. Its URLs are the ones the reply carries for each size.
    /// </summary>
    public class Photo
    {
        private readonly XmlElement m_element;

        internal Photo(XmlElement element)
        {
            m_element = element;
        }

        public string PhotoId { get { return Attribute("id"); } }
        public string Title { get { return Attribute("title"); } }
        public string UserId { get { return Attribute("owner"); } }
        public string OwnerName { get { return Attribute("ownername"); } }
        public string License { get { return Attribute("license"); } }
        public string OriginalFormat { get { return Attribute("originalformat"); } }
        public string ThumbnailUrl { get { return Attribute("url_t"); } }
        public string SmallUrl { get { return Attribute("url_s"); } }
        public string MediumUrl { get { return Attribute("url_m"); } }
        public string LargeUrl { get { return Attribute("url_l"); } }
        public string OriginalUrl { get { return Attribute("url_o"); } }

        public string WebUrl
        {
            get { return string.Format("http://www.flickr.com/photos/{0}/{1}/", UserId, PhotoId); }
        }

        public bool DoesMediumExist
        {
            get { return MediumUrl != null; }
        }

        /// <exception cref="FormatException">The reply has no date the photo was taken</exception>
        public DateTime DateTaken
        {
            get { return DateTime.ParseExact(Attribute("datetaken"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// -1 when unknown
        /// </summary>
        public int OriginalWidth { get { return Dimension("o_width"); } }

        /// <summary>
        /// -1 when unknown
        /// </summary>
        public int OriginalHeight { get { return Dimension("o_height"); } }

        private string Attribute(string name)
        {
            return m_element.HasAttribute(name) ? m_element.GetAttribute(name) : null;
        }

        private int Dimension(string name)
        {
            int value;
            return int.TryParse(Attribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : -1;
        }
    }
}
