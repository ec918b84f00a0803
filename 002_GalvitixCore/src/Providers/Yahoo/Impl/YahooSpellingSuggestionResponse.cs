/*
 * Maps an XML ResultSet root in the urn:yahoo:srch namespace to an object whose Result element
 * carries the corrected search term.
 */
namespace Galvitix.Core.Providers.Yahoo.Impl
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("ResultSet", Namespace = "urn:yahoo:srch", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "urn:yahoo:srch")]
    public class YahooSpellingSuggestionResponse
    {
        /// <summary>
        /// The search term with corrected spelling.
        /// </summary>
        public string Result { get; set; }
    }
}
