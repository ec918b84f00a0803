using System.Collections.Generic;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// Yahoo's image search service: query, type (all, any or phrase), results and start from 1,
    /// answered with a ResultSet of the total and the page of results.
    /// </summary>
    public class YahooSite : PictureSite
    {
        public YahooSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "search.yahooapis.com", "thm.images.yahoo.example" }; }
        }

        protected override Response Search(Request request)
        {
            // Only type any loosens the match here, so phrase is searched like all, whereas
            // Yahoo's service took phrase as the exact phrase.
            List<CataloguePicture> results = Catalogue.Search(request["query"], request["type"] == "any");

            var reply = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            reply.AppendFormat("<ResultSet xmlns=\"urn:yahoo:srchmi\" totalResultsAvailable=\"{0}\">", results.Count);
            foreach (CataloguePicture picture in Catalogue.Page(results, request.Number("start", 1) - 1, request.Number("results", 10)))
            {
                System.Drawing.Size thumbnail = picture.Fit(120);
                reply.AppendFormat(
                    "<Result><Title>{0}</Title><Url>{1}</Url><RefererUrl>http://pictures.example/{2}</RefererUrl>" +
                    "<FileSize>{3}</FileSize><Width>{4}</Width><Height>{5}</Height>" +
                    "<Thumbnail><Url>{6}</Url><Width>{7}</Width><Height>{8}</Height></Thumbnail></Result>",
                    Escape(picture.Title), Catalogue.ImageUrl("thm.images.yahoo.example", picture, picture.Original), picture.Id,
                    picture.SizeKb * 1024, picture.Width, picture.Height,
                    Catalogue.ImageUrl("thm.images.yahoo.example", picture, thumbnail), thumbnail.Width, thumbnail.Height);
            }
            reply.Append("</ResultSet>");
            return Response.Text("text/xml", reply.ToString());
        }
    }
}
