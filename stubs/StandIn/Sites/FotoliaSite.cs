/*
 * Answers Fotolia's xmlrpc.getSearchResults from the catalogue and any other method with a fault.
 * The API key is never checked, navigation_links is always empty, and every photo gets the same
 * three licences, priced by the length of their names rather than at Fotolia's prices.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace StandIn
{
    /// <summary>
    /// Fotolia's XML-RPC service: xmlrpc.getSearchResults(apiKey, {words, limit, offset}) answers
    /// a struct of nb_results, navigation_links and one photo struct per result, keyed by its
    /// place on the page.
    /// </summary>
    public class FotoliaSite : PictureSite
    {
        public FotoliaSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "api.fotolia.com", "static.fotolia.com" }; }
        }

        protected override Response Search(Request request)
        {
            var call = new XmlDocument();
            call.LoadXml(Encoding.UTF8.GetString(request.Body));
            if (call.SelectSingleNode("/methodCall/methodName").InnerText != "xmlrpc.getSearchResults")
            {
                return Fault("The stand-in serves only xmlrpc.getSearchResults.");
            }

            List<CataloguePicture> results = Catalogue.Search(Member(call, "words"));
            int limit;
            int offset;
            int.TryParse(Member(call, "limit"), out limit);
            int.TryParse(Member(call, "offset"), out offset);

            var reply = new StringBuilder("<?xml version=\"1.0\"?><methodResponse><params><param><value><struct>");
            reply.AppendFormat("<member><name>nb_results</name><value><int>{0}</int></value></member>", results.Count);
            reply.Append("<member><name>navigation_links</name><value><array><data></data></array></value></member>");
            int key = 0;
            foreach (CataloguePicture picture in Catalogue.Page(results, offset, limit))
            {
                reply.AppendFormat("<member><name>{0}</name><value><struct>", key++);
                Append(reply, "id", picture.Id);
                Append(reply, "title", Escape(picture.Title));
                Append(reply, "creator_id", picture.Id * 10);
                Append(reply, "creator_name", Escape(picture.Owner));
                Append(reply, "affiliation_link", string.Format("http://api.fotolia.com/id/{0}/partner/1", picture.Id));
                foreach (int side in new[] { 30, 110, 400 })
                {
                    System.Drawing.Size size = picture.Fit(side);
                    Append(reply, "thumbnail_" + side + "_url", Catalogue.ImageUrl("static.fotolia.com", picture, size));
                    Append(reply, "thumbnail_" + side + "_width", size.Width);
                    Append(reply, "thumbnail_" + side + "_height", size.Height);
                }
                reply.Append("<member><name>licenses</name><value><array><data>");
                foreach (string license in new[] { "XS", "S", "M" })
                {
                    reply.AppendFormat("<value><struct><member><name>name</name><value><string>{0}</string></value></member>" +
                                       "<member><name>price</name><value><int>{1}</int></value></member></struct></value>", license, license.Length);
                }
                reply.Append("</data></array></value></member>");
                Append(reply, "keywords", string.Join(",", picture.Tags));
                Append(reply, "creation_date", picture.Taken.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                reply.Append("</struct></value></member>");
            }
            reply.Append("</struct></value></param></params></methodResponse>");
            return Response.Text("text/xml", reply.ToString());
        }

        private static string Member(XmlDocument call, string name)
        {
            XmlNode value = call.SelectSingleNode("/methodCall/params/param/value/struct/member[name='" + name + "']/value");
            return value == null ? null : value.InnerText;
        }

        private static void Append(StringBuilder reply, string name, object value)
        {
            string type = value is int ? "int" : "string";
            reply.AppendFormat("<member><name>{0}</name><value><{1}>{2}</{1}></value></member>", name, type, value);
        }

        private static Response Fault(string message)
        {
            return Response.Text("text/xml", "<?xml version=\"1.0\"?><methodResponse><fault><value><struct>" +
                                             "<member><name>faultCode</name><value><int>1</int></value></member>" +
                                             "<member><name>faultString</name><value><string>" + Escape(message) + "</string></value></member>" +
                                             "</struct></value></fault></methodResponse>");
        }
    }
}
