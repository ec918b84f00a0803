/*
 * Answers Photobucket's image search from the catalogue without checking the OAuth signature the
 * real API requires. Description and title both carry the picture's title.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace StandIn
{
    /// <summary>
    /// Photobucket's REST API over https: /search/QUERY/image with page (from 1) and perpage;
    /// the totals are in the result's attributes, and no album URL is given.
    /// </summary>
    public class PhotobucketSite : PictureSite
    {
        public PhotobucketSite(Catalogue catalogue)
            : base(catalogue)
        {
        }

        public override IEnumerable<string> Hosts
        {
            get { return new[] { "api.photobucket.com", "i.photobucket.com" }; }
        }

        protected override Response Search(Request request)
        {
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            List<CataloguePicture> results = Catalogue.Search(HttpUtility.UrlDecode(path[1]));
            int perPage = request.Number("perpage", 20);
            int page = request.Number("page", 1);

            var xml = new StringBuilder("<?xml version=\"1.0\"?><response><status>OK</status><content>");
            xml.AppendFormat("<result page=\"{0}\" perpage=\"{1}\" totalpages=\"{2}\" totalresults=\"{3}\"><primary>",
                page, perPage, (results.Count + perPage - 1) / perPage, results.Count);
            foreach (CataloguePicture picture in Catalogue.Page(results, (page - 1) * perPage, perPage))
            {
                long uploaded = (long)(picture.Taken - new DateTime(1970, 1, 1)).TotalSeconds;
                xml.AppendFormat(
                    "<media description_id=\"{0}\" name=\"{1}.png\" public=\"1\" type=\"image\" username=\"{2}\" uploaddate=\"{3}\">" +
                    "<browseurl>http://photobucket.com/{2}/{0}</browseurl><url>{4}</url><thumb>{5}</thumb><description>{6}</description><title>{6}</title></media>",
                    picture.Id, picture.Title.Replace(' ', '_'), picture.Owner, uploaded,
                    Catalogue.ImageUrl("i.photobucket.com", picture, picture.Original), Catalogue.ImageUrl("i.photobucket.com", picture, picture.Fit(150)),
                    Escape(picture.Title));
            }
            xml.Append("</primary></result></content></response>");
            return Response.Text("text/xml", xml.ToString());
        }
    }
}
