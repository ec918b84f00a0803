/*
 * Answers flickr.photos.search from the catalogue. Every url_ size is given whatever extras asks,
 * where Flickr adds them only when requested, and license, ownername and originalformat are
 * derived or fixed rather than the photo's own.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// Flickr's REST API (flickr.photos.search): text or tags (tag_mode=any for any of them),
    /// page from 1, per_page; each photo with its owner, licence, date taken, original format
    /// and dimensions and the URLs of its sizes.
    /// </summary>
    public class FlickrSite : PictureSite
    {
        public FlickrSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "api.flickr.com", "farm1.static.flickr.com" }; }
        }

        protected override Response Search(Request request)
        {
            if (request["method"] != "flickr.photos.search")
            {
                return Response.Text("text/xml", "<?xml version=\"1.0\"?><rsp stat=\"fail\"><err code=\"112\" msg=\"Method not found\" /></rsp>");
            }

            List<CataloguePicture> results = request["tags"] != null
                ? Catalogue.Search(request["tags"], request["tag_mode"] != "all")
                : Catalogue.Search(request["text"]);
            int perPage = request.Number("per_page", 100);
            int page = request.Number("page", 1);

            var xml = new StringBuilder("<?xml version=\"1.0\"?><rsp stat=\"ok\">");
            xml.AppendFormat("<photos page=\"{0}\" pages=\"{1}\" perpage=\"{2}\" total=\"{3}\">", page, (results.Count + perPage - 1) / perPage, perPage, results.Count);
            foreach (CataloguePicture picture in Catalogue.Page(results, (page - 1) * perPage, perPage))
            {
                xml.AppendFormat(CultureInfo.InvariantCulture,
                    "<photo id=\"{0}\" owner=\"{1}\" title=\"{2}\" ownername=\"{1}\" license=\"{3}\" datetaken=\"{4:yyyy-MM-dd HH:mm:ss}\" originalformat=\"png\" o_width=\"{5}\" o_height=\"{6}\" url_t=\"{7}\" url_s=\"{8}\" url_m=\"{9}\" url_l=\"{10}\" url_o=\"{11}\" />",
                    picture.Id, picture.Owner, Escape(picture.Title), picture.Id % 8, picture.Taken, picture.Width, picture.Height,
                    Url(picture, picture.Fit(100)), Url(picture, picture.Fit(240)), Url(picture, picture.Fit(500)), Url(picture, picture.Fit(1024)), Url(picture, picture.Original));
            }
            xml.Append("</photos></rsp>");
            return Response.Text("text/xml", xml.ToString());
        }

        private static string Url(CataloguePicture picture, System.Drawing.Size size)
        {
            return Catalogue.ImageUrl("farm1.static.flickr.com", picture, size);
        }
    }
}
