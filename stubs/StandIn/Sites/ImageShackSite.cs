/*
 * Answers an ImageShack search with a bare page of thumbnails fitted to 140 and linked to the
 * originals, without the real site's layout.
 */
using System.Collections.Generic;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// ImageShack's search page: 49 results a page, pages counted from 0.
    /// </summary>
    public class ImageShackSite : PictureSite
    {
        public const int PAGE_SIZE = 49;

        public ImageShackSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "imageshack.us" }; }
        }

        protected override Response Search(Request request)
        {
            List<CataloguePicture> results = Catalogue.Search(request["q"]);

            var page = new StringBuilder("<html><body>");
            foreach (CataloguePicture picture in Catalogue.Page(results, request.Number("page", 0) * PAGE_SIZE, PAGE_SIZE))
            {
                page.AppendFormat("<a style=\"width:140px;height:140px;float:left;\"href='{0}'><img src='{1}' /></a>",
                    Catalogue.ImageUrl("imageshack.us", picture, picture.Original), Catalogue.ImageUrl("imageshack.us", picture, picture.Fit(140)));
            }
            page.Append("</body></html>");
            return Response.Text("text/html", page.ToString());
        }
    }
}
