/*
 * Declares the Fotolia XML-RPC calls for the XML-RPC.NET library, which builds a proxy from this
 * interface. Each method's attribute gives the remote method name, and the arguments go out in the
 * order listed.
 */
using CookComputing.XmlRpc;

namespace Galvitix.Core.Providers.Fotolia.Impl
{
    /// <summary>
    /// The Fotolia XML-RPC service; each call takes the API key first.
    /// </summary>
    [XmlRpcUrl("http://api.fotolia.com/Xmlrpc/rpc")]
    internal interface IFotolia
    {
        /// <summary>
        /// Returns object rather than a struct, so callers must check what shape the result has.
        /// </summary>
        [XmlRpcMethod("xmlrpc.getSearchResults")]
        object Search(string apiKey, XmlRpcStruct searchParams);

        [XmlRpcMethod("xmlrpc.getMediaComp")]
        XmlRpcStruct GetMediaComp(string apiKey, int mediaId);

        [XmlRpcMethod("xmlrpc.getMediaData")]
        XmlRpcStruct GetMediaData(string apiKey, int mediaId, int thumbnailSize, int languageId);

        [XmlRpcMethod("xmlrpc.getCountries")]
        XmlRpcStruct[] GetCountries(string apiKey);

        [XmlRpcMethod("xmlrpc.getColors")]
        XmlRpcStruct GetColors(string apiKey);

        /// <summary>
        /// Overloads share one remote name and differ only in the extra arguments sent, here the
        /// parent id.
        /// </summary>
        [XmlRpcMethod("xmlrpc.getColors")]
        XmlRpcStruct GetColors(string apiKey, int parentId);

        [XmlRpcMethod("xmlrpc.getCategories1")]
        XmlRpcStruct GetRepresentativeCategories(string apiKey);

        [XmlRpcMethod("xmlrpc.getCategories1")]
        XmlRpcStruct GetRepresentativeCategories(string apiKey, int languageId, int parentId);

        [XmlRpcMethod("xmlrpc.getCategories2")]
        XmlRpcStruct GetConceptualCategories(string apiKey);

        [XmlRpcMethod("xmlrpc.getCategories2")]
        XmlRpcStruct GetConceptualCategories(string apiKey, int languageId, int parentId);

        [XmlRpcMethod("xmlrpc.getGalleries")]
        XmlRpcStruct[] GetGalleries(string apiKey);
    }
}
