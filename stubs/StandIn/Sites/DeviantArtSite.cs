/*
 * Answers the deviantART RSS search from the catalogue, 60 items from offset. The boost:, sort:
 * and in: words are dropped from q and never acted on, so results are not sorted or filtered by
 * category as the real search does, and every item gets the same licence and rating.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// deviantART's RSS search: q holds the sort ("boost:popular" or "sort:time"), the category
    /// ("in:path") and the query; 60 items from offset.
    /// </summary>
    public class DeviantArtSite : PictureSite
    {
        private const int PAGE_SIZE = 60;

        public DeviantArtSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "backend.deviantart.com" }; }
        }

        protected override Response Search(Request request)
        {
            string query = string.Join(" ", (request["q"] ?? string.Empty).Split(' ')
                .Where(word => !word.StartsWith("boost:") && !word.StartsWith("sort:") && !word.StartsWith("in:")).ToArray());
            List<CataloguePicture> results = Catalogue.Search(query);

            var rss = new StringBuilder("<?xml version=\"1.0\"?><rss version=\"2.0\" xmlns:media=\"http://search.yahoo.com/mrss/\" xmlns:creativeCommons=\"http://backend.userland.com/creativeCommonsRssModule\"><channel>");
            foreach (CataloguePicture picture in Catalogue.Page(results, request.Number("offset", 0), PAGE_SIZE))
            {
                System.Drawing.Size small = picture.Fit(300);
                System.Drawing.Size thumbnail = picture.Fit(150);
                rss.AppendFormat(CultureInfo.InvariantCulture,
                    "<item><title>{0}</title><link>http://{1}.deviantart.com/art/{2}</link><pubDate>{3:ddd, dd MMM yyyy HH:mm:ss} PST</pubDate>" +
                    "<media:credit>{1}</media:credit><media:rating>nonadult</media:rating><media:copyright url=\"http://{1}.deviantart.com\">Copyright {1}</media:copyright>" +
                    "<creativeCommons:license>http://creativecommons.org/licenses/by/3.0/</creativeCommons:license>" +
                    "<media:thumbnail url=\"{4}\" width=\"{5}\" height=\"{6}\" /><media:thumbnail url=\"{7}\" width=\"{8}\" height=\"{9}\" />" +
                    "<media:content medium=\"image\" url=\"{10}\" width=\"{11}\" height=\"{12}\" /></item>",
                    Escape(picture.Title), picture.Owner, picture.Id, picture.Taken,
                    Catalogue.ImageUrl("backend.deviantart.com", picture, small), small.Width, small.Height,
                    Catalogue.ImageUrl("backend.deviantart.com", picture, thumbnail), thumbnail.Width, thumbnail.Height,
                    Catalogue.ImageUrl("backend.deviantart.com", picture, picture.Original), picture.Width, picture.Height);
            }
            rss.Append("</channel></rss>");
            return Response.Text("application/rss+xml", rss.ToString());
        }
    }
}
