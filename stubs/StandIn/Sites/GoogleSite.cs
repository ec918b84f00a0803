using System.Collections.Generic;
using System.Text;
using System.Web;

namespace StandIn
{
    /// <summary>
    /// Google image search: an HTML page of 21 results from the start offset, each an entry the
    /// client's image expression reads, with the total on the first page and the page number
    /// and total on the others. Thumbnails are /images?q=tbn:CODE+URL.
    /// </summary>
    public class GoogleSite : PictureSite
    {
        public const int PAGE_SIZE = 21;

        // The expressions the client reads the page with (GoogleImages), handed out by the web
        // service's providers info.
        public const string TOTAL_RESULTS_REGEX = "id=resultStats>About (?<totalResultsAvailable>[0-9,]*) results";
        public const string LAST_RESULT_REGEX = "id=resultStats>Page <span id=\"lowerLimit\">(?<page>[0-9,]*)</span> of about (?<totalResultsAvailable>[0-9,]*) results";
        public const string IMAGE_REGEX = @"\[\""/imgres\?imgurl\\x3d(?<imageUrl>[^\\]*)\\x26imgrefurl\\x3d(?<originalContextUrl>[^\\]*)\\x26usg\\x3d[^\\]*\\x3d\\x26h\\x3d(?<height>[0-9]*)\\x26w\\x3d(?<width>[0-9]*)\\x26sz\\x3d(?<size>[0-9]*)\\x26hl\\x3d[^\\]*\\x26start\\x3d[0-9]*[^\""]*\"",\""\"",\""(?<thumbnailCode>[^\""]*)\"",\""[^\""]*\"",\""(?<thumbnailWidth>[0-9]*)\"",\""(?<thumbnailHeight>[0-9]*)\"",\""(?<title>[^\""]*)\"",\""\"",\""\"",\""[^\""]*\"",\""[^\""]*\"",\""(?<shortUrl>[^\""]*)\""";
        public const string DID_YOU_MEAN_REGEX = "Did you mean: </font><a href=\"[^\"]*\" class=p>(?<suggestion>[^{]*)</a>";
        public const string RELATED_SEARCH_REGEX = "<a[^>]*>(?<search>[^<]*)</a>";
        public const string RELATED_SEARCHES_REGEX = @"Related searches:[\s]*</font>[^<]*<span[^>]*>(?<searches>[^{]*)</span>";

        public GoogleSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "images.google.com" }; }
        }

        /// <summary>
        /// A thumbnail's code is ID_WxH, followed by the picture's URL.
        /// </summary>
        protected override bool IsImage(Request request)
        {
            return (request["q"] ?? string.Empty).StartsWith("tbn:");
        }

        protected override Response Search(Request request)
        {
            List<CataloguePicture> results = Catalogue.Search(request["as_q"]);
            int start = request.Number("start", 0);

            var page = new StringBuilder("<html><body>");
            page.Append(start == 0
                ? string.Format("<div id=resultStats>About {0} results</div>", results.Count)
                : string.Format("<div id=resultStats>Page <span id=\"lowerLimit\">{0}</span> of about {1} results</div>", start / PAGE_SIZE + 1, results.Count));

            page.Append("<script>var images=[");
            int index = start;
            foreach (CataloguePicture picture in Catalogue.Page(results, start, PAGE_SIZE))
            {
                System.Drawing.Size thumbnail = picture.Fit(150);
                string url = Catalogue.ImageUrl("images.google.com", picture, picture.Original);
                page.AppendFormat(
                    "[\"/imgres?imgurl\\x3d{0}\\x26imgrefurl\\x3d{1}\\x26usg\\x3dstandin\\x3d\\x26h\\x3d{2}\\x26w\\x3d{3}\\x26sz\\x3d{4}\\x26hl\\x3den\\x26start\\x3d{5}\",\"\",\"{6}_{7}x{8}:\",\"\",\"{7}\",\"{8}\",\"{9}\",\"\",\"\",\"\",\"\",\"images.google.com\"],",
                    HttpUtility.UrlEncode(url), "http://www.pictures.example/" + picture.Id, picture.Height, picture.Width, picture.SizeKb,
                    index++, picture.Id, thumbnail.Width, thumbnail.Height, picture.Title);
            }
            page.Append("];</script></body></html>");
            return Response.Text("text/html", page.ToString());
        }
    }
}
