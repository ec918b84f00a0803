/*
 * Answers Dreamstime's XML search from the catalogue. The downloads figure is made up as seven
 * times the image id, not a real count.
 */
using System.Collections.Generic;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// Dreamstime's XML API: srh_field is the query (s_sm=any for any of its words), pg the page
    /// from 1, ipp the items a page.
    /// </summary>
    public class DreamstimeSite : PictureSite
    {
        public DreamstimeSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "www.dreamstime.com" }; }
        }

        protected override Response Search(Request request)
        {
            List<CataloguePicture> results = Catalogue.Search(request["srh_field"], request["s_sm"] == "any");
            int perPage = request.Number("ipp", 20);

            var xml = new StringBuilder("<?xml version=\"1.0\"?><result>");
            xml.AppendFormat("<totalResults>{0}</totalResults><searchURL>http://www.dreamstime.com/search.php?srh_field={1}</searchURL><items>",
                results.Count, Escape(request["srh_field"]));
            foreach (CataloguePicture picture in Catalogue.Page(results, (request.Number("pg", 1) - 1) * perPage, perPage))
            {
                xml.AppendFormat(
                    "<item><title>{0}</title><imageID>{1}</imageID><imageURL>http://www.dreamstime.com/image{1}</imageURL><downloads>{2}</downloads><largeThumb>{3}</largeThumb><mediumThumb>{4}</mediumThumb></item>",
                    Escape(picture.Title), picture.Id, picture.Id * 7,
                    Catalogue.ImageUrl("www.dreamstime.com", picture, picture.Fit(400)), Catalogue.ImageUrl("www.dreamstime.com", picture, picture.Fit(150)));
            }
            xml.Append("</items></result>");
            return Response.Text("text/xml", xml.ToString());
        }
    }
}
