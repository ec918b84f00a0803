/*
 * Answers 123RF searches from the local catalogue, not the real library, as an rsp XML page whose
 * file names join each picture's ID and Fit(400) size.
 */
using System.Collections.Generic;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// 123RF's REST API (123rf.images.search): keyword (keyword_match=any for any of its words),
    /// page from 1, perpage. The images' own URLs, on us.123rf.com and assetsdelivery.com, name
    /// the picture by its file name ID_WxH.
    /// </summary>
    public class OneTwoThreeRfSite : PictureSite
    {
        public OneTwoThreeRfSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "api.123rf.com", "us.123rf.com", "assetsdelivery.com" }; }
        }

        protected override bool IsImage(Request request)
        {
            return request.Url.Host != "api.123rf.com";
        }

        protected override Response Search(Request request)
        {
            List<CataloguePicture> results = Catalogue.Search(request["keyword"], request["keyword_match"] == "any");
            int perPage = request.Number("perpage", 40);

            var xml = new StringBuilder("<?xml version=\"1.0\"?><rsp stat=\"ok\">");
            xml.AppendFormat("<images total=\"{0}\">", results.Count);
            foreach (CataloguePicture picture in Catalogue.Page(results, (request.Number("page", 1) - 1) * perPage, perPage))
            {
                System.Drawing.Size size = picture.Fit(400);
                xml.AppendFormat("<image id=\"{0}\" contributorid=\"{1}\" folder=\"images\" filename=\"{0}_{2}x{3}\" description=\"{4}\" />",
                    picture.Id, picture.Owner, size.Width, size.Height, Escape(picture.Title));
            }
            xml.Append("</images></rsp>");
            return Response.Text("text/xml", xml.ToString());
        }
    }
}
