using System;
using System.Net;
using System.Xml.Serialization;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.Yahoo.Impl
{
    /// <summary>
    /// Builds and sends one request to the Yahoo image search service and reads the XML reply.
    /// </summary>
    internal class YahooImageSearchRequest
    {
        private const string URI_FORMAT = "http://search.yahooapis.com/ImageSearchService/V1/imageSearch?appid={0}&query={1}&type={2}&results={3}&start={4}&format={5}&adult_ok={6}&coloration={7}";
        private readonly XmlSerializer serializer = new XmlSerializer(typeof(YahooImageSearchResponse));

        public string ApplicationId { get; set; }
        public YahooSearchOptions SearchOptions { get; set; }

        /// <summary>
        /// Network and XML errors from the request or deserializer are passed on to the caller.
        /// </summary>
        public YahooImageSearchResponse GetResponse()
        {
            if (StringUtil.IsWhitespaceOrNullOrBlank(ApplicationId))
            {
                throw new ArgumentException("The request must have a valid ApplicationId");
            }

            // The service counts results from 1, the search options from 0.
            string uri = string.Format(URI_FORMAT,
                Uri.EscapeDataString(ApplicationId),
                Uri.EscapeDataString(SearchOptions.Query ?? string.Empty),
                EnumUtil.EnumToLowerString(SearchOptions.SearchType),
                SearchOptions.Count,
                SearchOptions.StartIndex + 1,
                EnumUtil.EnumToLowerString(SearchOptions.Format),
                SearchOptions.IsAdultOk ? 1 : 0,
                SearchOptions.Coloration == YahooColoration.BlackAndWhite ? "bw" : EnumUtil.EnumToLowerString(SearchOptions.Coloration));
            if (!StringUtil.IsWhitespaceOrNullOrBlank(SearchOptions.Site))
            {
                uri += "&site=" + Uri.EscapeDataString(SearchOptions.Site);
            }

            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(uri);

            using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
            {
                return (YahooImageSearchResponse)serializer.Deserialize(webResponse.GetResponseStream());
            }
        }
    }
}
