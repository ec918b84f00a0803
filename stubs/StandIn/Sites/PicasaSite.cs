/*
 * Answers a Picasa Web Albums photo feed from the catalogue whatever the path. Thumbnails are
 * always fitted to 72, 144 and 288, because the thumbsize parameter, which the real service
 * honours, is never read.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// Picasa Web Albums' Atom feed of all photos: q, start-index from 1, max-results; each entry
    /// with three thumbnails and the full-size content.
    /// </summary>
    public class PicasaSite : PictureSite
    {
        public PicasaSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "picasaweb.google.com", "lh3.ggpht.com" }; }
        }

        protected override Response Search(Request request)
        {
            List<CataloguePicture> results = Catalogue.Search(request["q"]);

            var feed = new StringBuilder("<?xml version=\"1.0\"?><feed xmlns=\"http://www.w3.org/2005/Atom\" xmlns:openSearch=\"http://a9.com/-/spec/opensearchrss/1.0/\" xmlns:media=\"http://search.yahoo.com/mrss/\">");
            feed.AppendFormat("<openSearch:totalResults>{0}</openSearch:totalResults>", results.Count);
            foreach (CataloguePicture picture in Catalogue.Page(results, request.Number("start-index", 1) - 1, request.Number("max-results", 25)))
            {
                feed.AppendFormat(CultureInfo.InvariantCulture,
                    "<entry><title>{0}.png</title><summary>{1}</summary><published>{2:yyyy-MM-ddTHH:mm:ss.fffZ}</published>" +
                    "<link rel=\"alternate\" href=\"http://picasaweb.google.com/{3}/photo/{0}\" />" +
                    "<author><name>{3}</name><email>{3}@pictures.example</email><uri>http://picasaweb.google.com/{3}</uri></author>" +
                    "<media:group>{4}{5}{6}{7}</media:group></entry>",
                    picture.Id, Escape(picture.Title), picture.Taken, picture.Owner,
                    Media("thumbnail", picture, picture.Fit(72)), Media("thumbnail", picture, picture.Fit(144)), Media("thumbnail", picture, picture.Fit(288)),
                    Media("content", picture, picture.Original));
            }
            feed.Append("</feed>");
            return Response.Text("application/atom+xml", feed.ToString());
        }

        private static string Media(string element, CataloguePicture picture, System.Drawing.Size size)
        {
            return string.Format("<media:{0} url=\"{1}\" width=\"{2}\" height=\"{3}\" />", element, Catalogue.ImageUrl("lh3.ggpht.com", picture, size), size.Width, size.Height);
        }
    }
}
