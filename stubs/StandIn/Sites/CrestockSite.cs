/*
 * Answers a Crestock search with a bare HTML page that holds only the match count and the links
 * the two expressions read, not the real site's full page. Small and medium are always True, and
 * vector and flash always False.
 */
using System.Collections.Generic;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// Crestock: an HTML page of results (page from 1, perpage) with the number of matches.
    /// </summary>
    public class CrestockSite : PictureSite
    {
        // The expressions the client reads the page with (CrestockApi), handed out by the web
        // service's providers info.
        public const string IMAGE_REGEX = "href=\\\"(?<imageUrl>[^']*)\\\"[^<]*<img[^>]*onmouseover=\\\"showHoverLayer\\((?<imageId>[0-9]*),'(?<smallUrl>[^']*)','(?<title>[^']*)','(?<owner>[^']*)','(?<description>[^']*)','(?<small>[^']*)','(?<medium>[^']*)','(?<xlarge>[^']*)','(?<vector>[^']*)','(?<flash>[^']*)'[^>]*src=\\\"(?<thumbUrl>[^\\\"]*)\\\"[^>]*>";
        public const string TOTAL_RESULTS_REGEX = ">(?<totalResults>[0-9]*)[^<]*matches<";

        public CrestockSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "www.crestock.com" }; }
        }

        protected override Response Search(Request request)
        {
            List<CataloguePicture> results = Catalogue.Search(request["keywords"]);
            int perPage = request.Number("perpage", 40);
            int start = (request.Number("page", 1) - 1) * perPage;

            var page = new StringBuilder("<html><body>");
            page.AppendFormat("<p>{0} matches</p>", results.Count);
            foreach (CataloguePicture picture in Catalogue.Page(results, start, perPage))
            {
                page.AppendFormat(
                    "<a href=\"../images/{0}/{1}.html\"><img onmouseover=\"showHoverLayer({0},'{2}','{3}','{4}','{3}','True','True','{5}','False','False')\" src=\"{6}\" /></a>",
                    picture.Id, picture.Title.Replace(' ', '-').ToLowerInvariant(),
                    Catalogue.ImageUrl("www.crestock.com", picture, picture.Fit(400)), picture.Title, picture.Owner,
                    picture.Width >= 1600 ? "True" : "False", Catalogue.ImageUrl("www.crestock.com", picture, picture.Fit(150)));
            }
            page.Append("</body></html>");
            return Response.Text("text/html", page.ToString());
        }
    }
}
