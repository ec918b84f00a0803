namespace Galvitix.Core.Providers.Yahoo.Impl
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Deserialized from the ResultSet element of the image search, in the urn:yahoo:srchmi
    /// namespace; Results stays null when the response carries no Result element.
    /// </summary>
    [Serializable]
    [XmlRoot("ResultSet", Namespace = "urn:yahoo:srchmi", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "urn:yahoo:srchmi")]
    public class YahooImageSearchResponse
    {
        [XmlAttribute("totalResultsAvailable")]
        public int TotalResultsAvailable { get; set; }

        [XmlElement("Result")]
        public YahooImageResult[] Results { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:yahoo:srchmi")]
    public class YahooImageResult
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public string RefererUrl { get; set; }
        public int FileSize { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public YahooImageThumbnail Thumbnail { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "urn:yahoo:srchmi")]
    public class YahooImageThumbnail
    {
        public string Url { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
