/*
 * Sends one Search request over SOAP with the .NET SoapHttpClientProtocol and maps the reply onto
 * plain classes. Each class is tagged with the service namespace, so the XmlSerializer writes and
 * reads elements in it. The optional number and enum fields come with a Specified flag that
 * decides whether the element is written or tells whether it was present.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Galvitix.Core.Providers.LiveSearch.Impl
{
    /// <summary>
    /// Client of the Live Search (Bing) SOAP service: one Search call, with the request and
    /// response types it sends and reads. The types are public because the XmlSerializer that
    /// writes and reads the SOAP messages requires it.
    /// </summary>
    [WebServiceBinding(Name = "LiveSearchBinding", Namespace = LiveSearchService.NAMESPACE)]
    public class LiveSearchService : SoapHttpClientProtocol
    {
        internal const string NAMESPACE = "http://schemas.microsoft.com/LiveSearch/2008/03/Search";

        public LiveSearchService()
        {
            // The endpoint is fixed at construction; callers may change Url before calling Search.
            Url = "http://api.search.live.net:80/soap.asmx";
        }

        /// <summary>
        /// Literal, bare style puts the SearchRequest element straight into the SOAP body, with no
        /// wrapper element named after the method.
        /// </summary>
        [SoapDocumentMethod(NAMESPACE + "/Search", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("SearchResponse", Namespace = NAMESPACE)]
        public SearchResponse Search([XmlElement("SearchRequest", Namespace = NAMESPACE)] SearchRequest parameters)
        {
            // Invoke returns the reply's parts in an array; the response is the only one and sits
            // first.
            object[] results = Invoke("Search", new object[] { parameters });
            return (SearchResponse)results[0];
        }
    }

    [XmlType(Namespace = LiveSearchService.NAMESPACE)]
    public class SearchRequest
    {
        public string Query { get; set; }
        public string AppId { get; set; }
        public AdultOption Adult { get; set; }

        /// <summary>
        /// Adult is written only when this is true, so while it stays false no Adult element is
        /// sent.
        /// </summary>
        [XmlIgnore]
        public bool AdultSpecified { get; set; }

        public string UILanguage { get; set; }
        public SourceType[] Sources { get; set; }
        public ImageRequest Image { get; set; }
    }

    [XmlType(Namespace = LiveSearchService.NAMESPACE)]
    public enum SourceType
    {
        Image
    }

    [XmlType(Namespace = LiveSearchService.NAMESPACE)]
    public enum AdultOption
    {
        Off,
        Moderate,
        Strict
    }

    [XmlType(Namespace = LiveSearchService.NAMESPACE)]
    public class ImageRequest
    {
        public uint Offset { get; set; }

        /// <summary>
        /// Offset and Count likewise go out only when their flags are set. Left false, neither is
        /// sent even if the number is set.
        /// </summary>
        [XmlIgnore]
        public bool OffsetSpecified { get; set; }

        public uint Count { get; set; }

        [XmlIgnore]
        public bool CountSpecified { get; set; }

        public string[] Filters { get; set; }
    }

    [XmlType(Namespace = LiveSearchService.NAMESPACE)]
    public class SearchResponse
    {
        public ImageResponse Image { get; set; }
    }

    [XmlType(Namespace = LiveSearchService.NAMESPACE)]
    public class ImageResponse
    {
        public uint Total { get; set; }
        public ImageResult[] Results { get; set; }
    }

    [XmlType(Namespace = LiveSearchService.NAMESPACE)]
    public class ImageResult
    {
        public string Title { get; set; }
        public string MediaUrl { get; set; }
        public string DisplayUrl { get; set; }
        public uint Width { get; set; }
        public uint Height { get; set; }
        public uint FileSize { get; set; }

        /// <summary>
        /// On a reply, the serializer sets this when a FileSize element was present, telling a
        /// missing size apart from zero.
        /// </summary>
        [XmlIgnore]
        public bool FileSizeSpecified { get; set; }

        public Thumbnail Thumbnail { get; set; }
    }

    [XmlType(Namespace = LiveSearchService.NAMESPACE)]
    public class Thumbnail
    {
        public string Url { get; set; }
        public uint Width { get; set; }
        public uint Height { get; set; }
        public uint FileSize { get; set; }

        [XmlIgnore]
        public bool FileSizeSpecified { get; set; }
    }
}
