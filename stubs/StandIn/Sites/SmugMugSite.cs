using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// SmugMug's keyword feed: Data is the query, ImageCount the number of items from start
    /// (counted from 1); each size's URL ends in its size code (-Th, -S, -M, -O).
    /// </summary>
    public class SmugMugSite : PictureSite
    {
        public SmugMugSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "www.smugmug.com" }; }
        }

        protected override Response Search(Request request)
        {
            List<CataloguePicture> results = Catalogue.Search(request["Data"]);

            var rss = new StringBuilder("<?xml version=\"1.0\"?><rss version=\"2.0\" xmlns:media=\"http://search.yahoo.com/mrss/\"><channel>");
            foreach (CataloguePicture picture in Catalogue.Page(results, request.Number("start", 1) - 1, request.Number("ImageCount", 50)))
            {
                System.Drawing.Size thumbnail = picture.Fit(150);
                rss.AppendFormat(CultureInfo.InvariantCulture,
                    "<item><title>{0}</title><link>http://{1}.smugmug.com/photos/{2}</link>" +
                    "<description>&lt;p&gt;&lt;a href=\"http://{1}.smugmug.com\"&gt;{1}&lt;/a&gt;&lt;/p&gt;</description>" +
                    "<pubDate>{3:r}</pubDate><media:credit>{1}</media:credit><media:copyright url=\"http://{1}.smugmug.com\">{1}</media:copyright>" +
                    "<media:thumbnail url=\"{4}\" width=\"{5}\" height=\"{6}\" /><media:group>{7}{8}{9}{10}</media:group></item>",
                    Escape(picture.Title), picture.Owner, picture.Id, picture.Taken,
                    SizeUrl(picture, thumbnail, "Th"), thumbnail.Width, thumbnail.Height,
                    Content(picture, thumbnail, "Th"), Content(picture, picture.Fit(400), "S"), Content(picture, picture.Fit(600), "M"),
                    Content(picture, picture.Original, "O"));
            }
            rss.Append("</channel></rss>");
            return Response.Text("application/rss+xml", rss.ToString());
        }

        private static string SizeUrl(CataloguePicture picture, System.Drawing.Size size, string code)
        {
            return Catalogue.ImageUrl("www.smugmug.com", picture, size).Replace(".png", "-" + code + ".png");
        }

        private static string Content(CataloguePicture picture, System.Drawing.Size size, string code)
        {
            // Media RSS means fileSize as the byte count of the file, but this stub only estimates
            // it by scaling the catalogue size by width. For example, 200 KB at 1000 wide gives
            // 200 * 1024 * 400 / 1000 = 81920 for the 400-wide S size.
            int fileSize = picture.SizeKb * 1024 * size.Width / picture.Width;
            return string.Format("<media:content url=\"{0}\" width=\"{1}\" height=\"{2}\" fileSize=\"{3}\" />", SizeUrl(picture, size, code), size.Width, size.Height, fileSize);
        }
    }
}
