using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace StandIn
{
    /// <summary>
    /// The pictures the picture sites of the stand-in search, read from the catalogue file.
    /// </summary>
    public class Catalogue
    {
        private readonly List<CataloguePicture> m_pictures = new List<CataloguePicture>();

        public Catalogue(string file)
        {
            var document = new XmlDocument();
            document.Load(file);
            foreach (XmlElement element in document.SelectNodes("/catalogue/picture"))
            {
                m_pictures.Add(new CataloguePicture
                {
                    Id = int.Parse(element.GetAttribute("id")),
                    Title = element.GetAttribute("title"),
                    Tags = element.GetAttribute("tags").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries),
                    Owner = element.GetAttribute("owner"),
                    Width = int.Parse(element.GetAttribute("width")),
                    Height = int.Parse(element.GetAttribute("height")),
                    SizeKb = int.Parse(element.GetAttribute("size")),
                    Taken = DateTime.Parse(element.GetAttribute("taken"), System.Globalization.CultureInfo.InvariantCulture)
                });
            }
        }

        /// <summary>
        /// The pictures whose title or tags hold all of the query's words (or any of them), in
        /// catalogue order. Words are split on spaces, commas and plus signs.
        /// </summary>
        public List<CataloguePicture> Search(string query, bool anyWord = false)
        {
            string[] words = (query ?? string.Empty).ToLowerInvariant()
                .Split(new[] { ' ', ',', '+', '"' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return new List<CataloguePicture>();
            }

            return m_pictures.Where(picture => anyWord ? words.Any(picture.HasWord) : words.All(picture.HasWord)).ToList();
        }

        /// <summary>
        /// The page of results that begins at the offset.
        /// </summary>
        public static List<CataloguePicture> Page(List<CataloguePicture> results, int offset, int count)
        {
            return results.Skip(Math.Max(0, offset)).Take(Math.Max(0, count)).ToList();
        }

        /// <summary>
        /// The URL of a picture's image at a size, on a host of the site; the stand-in serves it.
        /// </summary>
        public static string ImageUrl(string host, CataloguePicture picture, System.Drawing.Size size)
        {
            return string.Format("http://{0}/images/{1}_{2}x{3}.png", host, picture.Id, size.Width, size.Height);
        }

        /// <summary>
        /// A blank PNG of the size an image URL names (…ID_WxH…).
        /// </summary>
        public static Response Image(string url)
        {
            Match size = Regex.Match(url, @"_(\d+)x(\d+)");
            using (var bitmap = new Bitmap(int.Parse(size.Groups[1].Value), int.Parse(size.Groups[2].Value)))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return new Response { ContentType = "image/png", Body = stream.ToArray() };
            }
        }
    }

    public class CataloguePicture
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string[] Tags { get; set; }
        public string Owner { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int SizeKb { get; set; }
        public DateTime Taken { get; set; }

        public System.Drawing.Size Original
        {
            get { return new System.Drawing.Size(Width, Height); }
        }

        /// <summary>
        /// The picture scaled down to fit a square of the side, keeping its aspect
        /// </summary>
        public System.Drawing.Size Fit(int side)
        {
            double scale = Math.Min(1.0, (double)side / Math.Max(Width, Height));
            return new System.Drawing.Size((int)Math.Round(Width * scale), (int)Math.Round(Height * scale));
        }

        public bool HasWord(string word)
        {
            return Tags.Contains(word, StringComparer.OrdinalIgnoreCase)
                || Title.Split(' ').Contains(word, StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Base of the picture sites: a path under /images/ (or the site's own image URLs) is an
    /// image of the catalogue, anything else a search.
    /// </summary>
    public abstract class PictureSite : ISite
    {
        protected PictureSite(Catalogue catalogue)
        {
            Catalogue = catalogue;
        }

        protected Catalogue Catalogue { get; private set; }

        public abstract IEnumerable<string> Hosts { get; }

        public Response Handle(Request request)
        {
            return IsImage(request) ? Catalogue.Image(request.Url.PathAndQuery) : Search(request);
        }

        protected virtual bool IsImage(Request request)
        {
            return request.Url.AbsolutePath.StartsWith("/images/");
        }

        protected abstract Response Search(Request request);

        protected static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }
    }
}
