/*
 * Fetches spelling suggestions from the Yahoo search API with a blocking HTTP request and
 * deserializes the XML reply into YahooSpellingSuggestionResponse.
 */
using System;
using System.Xml.Serialization;
using System.Net;
using Galvitix.Core.Providers.Yahoo.Impl;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.Yahoo.Impl
{
    internal class YahooSpellingSuggestionRequest
    {
        private const string URI_FORMAT = "http://search.yahooapis.com/WebSearchService/V1/spellingSuggestion?appid={0}&query={1}";
        private readonly XmlSerializer serializer = new XmlSerializer(typeof(YahooSpellingSuggestionResponse));


        public string Query { get; set; }
        public string ApplicationId { get; set; }

        /// <summary>
        /// A blank ApplicationId throws ArgumentException before anything else, and a blank Query
        /// returns null with no request made. Both values are escaped, so "sun set" becomes
        /// "sun%20set" in the URL. The response is disposed after deserialization. HTTP errors
        /// surface as WebException from GetResponse.
        /// </summary>
        public YahooSpellingSuggestionResponse GetResponse()
        {
            if (StringUtil.IsWhitespaceOrNullOrBlank(ApplicationId))
            {
                throw new ArgumentException("The request must have a valid ApplicationId");
            }

            if (StringUtil.IsWhitespaceOrNullOrBlank(Query))
            {
                return null;
            }

            string uri = string.Format(URI_FORMAT, Uri.EscapeDataString(ApplicationId), Uri.EscapeDataString(Query));

            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(uri);

            using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
            {
                return (YahooSpellingSuggestionResponse)serializer.Deserialize(webResponse.GetResponseStream());
            }
        }
    }
}
