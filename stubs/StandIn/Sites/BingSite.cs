/*
 * Answers a Live Search SOAP request with an Image response drawn from the catalogue, with
 * thumbnails fitted to 160. The AppId and Sources in the request are never read, unlike the real
 * service, which requires an AppId and answers only the sources asked for.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace StandIn
{
    /// <summary>
    /// Live Search's SOAP service: a SearchRequest with the query and the image offset and count,
    /// answered with a SearchResponse of the total and the page of image results.
    /// </summary>
    public class BingSite : PictureSite
    {
        private const string NAMESPACE = "http://schemas.microsoft.com/LiveSearch/2008/03/Search";

        public BingSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "api.search.live.net", "ts1.images.live.com" }; }
        }

        protected override Response Search(Request request)
        {
            var envelope = new XmlDocument();
            envelope.LoadXml(Encoding.UTF8.GetString(request.Body));
            var names = new XmlNamespaceManager(envelope.NameTable);
            names.AddNamespace("l", NAMESPACE);

            XmlNode query = envelope.SelectSingleNode("//l:SearchRequest/l:Query", names);
            XmlNode offset = envelope.SelectSingleNode("//l:SearchRequest/l:Image/l:Offset", names);
            XmlNode count = envelope.SelectSingleNode("//l:SearchRequest/l:Image/l:Count", names);
            List<CataloguePicture> results = Catalogue.Search(query == null ? null : query.InnerText);

            var reply = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>");
            reply.AppendFormat("<SearchResponse xmlns=\"{0}\"><Image><Total>{1}</Total><Results>", NAMESPACE, results.Count);
            foreach (CataloguePicture picture in Catalogue.Page(results, offset == null ? 0 : int.Parse(offset.InnerText), count == null ? 10 : int.Parse(count.InnerText)))
            {
                System.Drawing.Size thumbnail = picture.Fit(160);
                reply.AppendFormat(
                    "<ImageResult><Title>{0}</Title><MediaUrl>{1}</MediaUrl><DisplayUrl>http://pictures.example/{2}</DisplayUrl>" +
                    "<Width>{3}</Width><Height>{4}</Height><FileSize>{5}</FileSize>" +
                    "<Thumbnail><Url>{6}</Url><Width>{7}</Width><Height>{8}</Height></Thumbnail></ImageResult>",
                    Escape(picture.Title), Catalogue.ImageUrl("ts1.images.live.com", picture, picture.Original), picture.Id,
                    picture.Width, picture.Height, picture.SizeKb * 1024,
                    Catalogue.ImageUrl("ts1.images.live.com", picture, thumbnail), thumbnail.Width, thumbnail.Height);
            }
            reply.Append("</Results></Image></SearchResponse></soap:Body></soap:Envelope>");
            return Response.Text("text/xml", reply.ToString());
        }
    }
}
