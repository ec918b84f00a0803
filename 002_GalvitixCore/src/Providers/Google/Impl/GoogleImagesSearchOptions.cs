/*
 * Builds the query-string part of an image search request from the option properties. ToString
 * emits every parameter in a fixed order and joins them with ampersands. A value is left empty
 * when its option is Any, zero or an empty string, and the result has no leading ? or &. The
 * static size table turns each size choice into the text sent for imgsz, and the color list is
 * sent only when coloration is SpecificColor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.Google.Impl
{
    internal class GoogleImagesSearchOptions
    {

        /// <summary>
        /// Shared lookup for imgsz, filled once by the static constructor. A GoogleImageSize value
        /// missing from it makes ToString throw KeyNotFoundException. Medium stands for several
        /// sizes joined by |.
        /// </summary>
        private static readonly Dictionary<GoogleImageSize,string> m_sizes = new Dictionary<GoogleImageSize, string>();

        private const string AS_Q = "as_q=";
        private const string AS_EPQ = "&as_epq=";
        private const string AS_OQ = "&as_oq=";
        private const string AS_EQ = "&as_eq=";
        private const string IMGC = "&imgc=";
        private const string SAFE = "&safe=";
        private const string IMGW = "&imgw=";
        private const string IMGH = "&imgh=";
        private const string IMGSZ = "&imgsz=";
        private const string IMGTYPE = "&imgtype=";
        private const string AS_FILETYPE = "&as_filetype=";
        private const string AS_SITESEARCH = "&as_sitesearch=";
        private const string IMGCOLOR = "&imgcolor=";

        static GoogleImagesSearchOptions()
        {
            m_sizes.Add(GoogleImageSize.Any, string.Empty);
            m_sizes.Add(GoogleImageSize.Small, "icon");
            m_sizes.Add(GoogleImageSize.Medium, "small|medium|large|xlarge");
            m_sizes.Add(GoogleImageSize.Large, "xxlarge");
            m_sizes.Add(GoogleImageSize.ExtraLarge, "huge");
        }

        public int Count { get; set; }

        public int StartIndex { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public string Site { get; set; }

        public string AnyWordQuery { get; set; }

        public string AllWordsQuery { get; set; }

        public string NotRelatedQuery { get; set; }

        public string ExactPhraseQuery { get; set; }

        public GoogleImageType ImageType { get; set; }

        public GoogleImageSize ImageSize { get; set; }

        public GoogleImageColoration ImageColoration { get; set; }

        public GoogleImageFileType FileType { get; set; }

        public GoogleImagesSafeSearch SafeSearch { get; set; }

        public List<GoogleImageColor> Colors { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleImagesSearchOptions"/> class.
        /// </summary>
        public GoogleImagesSearchOptions()
        {
            // All text options start empty and all enums start at Any, so a new instance yields
            // empty values for every parameter except safe.
            Site = string.Empty;
            Width = 0;
            Height = 0;
            AnyWordQuery = string.Empty;
            AllWordsQuery = string.Empty;
            NotRelatedQuery = string.Empty;
            ExactPhraseQuery = string.Empty;
            ImageType = GoogleImageType.Any;
            ImageSize = GoogleImageSize.Any;
            ImageColoration = GoogleImageColoration.Any;
            FileType = GoogleImageFileType.Any;
            SafeSearch = GoogleImagesSafeSearch.Images;
            Colors = new List<GoogleImageColor>();
        }

        public GoogleImagesSearchOptions(string query)
            : this()
        {
            AllWordsQuery = query;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Worked example: with only AllWordsQuery set to cat, the result is
            // as_q=cat&as_epq=&as_oq=&as_eq=&imgtype=&imgsz=&imgw=&imgh=&as_filetype=&imgc=&as_sitesearch=&safe=
            // followed by the lowercased EnumUtil text for Images.
            string as_query = AS_Q + AllWordsQuery;
            string as_epq = AS_EPQ + ExactPhraseQuery;
            string as_oq = AS_OQ + AnyWordQuery;
            string as_eq = AS_EQ + NotRelatedQuery;
            // Non-Any enum choices are sent as their EnumUtil text in lower case; Any sends the
            // bare parameter name with no value.
            string imgtype = ImageType == GoogleImageType.Any ? IMGTYPE : IMGTYPE + EnumUtil.EnumToString(ImageType).ToLower();
            string imgsz = IMGSZ + m_sizes[ImageSize];
            // Zero or negative sizes send an empty value rather than the number.
            string imgw = Width > 0 ? IMGW + Width : IMGW;
            string imgh = Height > 0 ? IMGH + Height : IMGH;
            string as_filetype = FileType == GoogleImageFileType.Any ? AS_FILETYPE : AS_FILETYPE + EnumUtil.EnumToString(FileType).ToLower();
            string imgc =
                ImageColoration == GoogleImageColoration.Any ? IMGC : IMGC + EnumUtil.EnumToString(ImageColoration).ToLower();
            string as_sitesearch = AS_SITESEARCH + Site;
            string safe = SAFE + EnumUtil.EnumToString(SafeSearch).ToLower();

            string imgcolor = string.Empty;
            // Colors are ignored unless coloration is SpecificColor, and an empty list adds
            // nothing, not even the imgcolor name.
            if (ImageColoration == GoogleImageColoration.SpecificColor && Colors.Count > 0)
            {
                imgcolor = IMGCOLOR;
                foreach(GoogleImageColor color in Colors)
                {
                    // Each color is followed by a comma, so two colors give first,second, before
                    // the trailing comma is cut off below.
                    imgcolor += EnumUtil.EnumToLowerString(color) + ",";
                }
                // remove last comma
                imgcolor = imgcolor.Remove(imgcolor.Length - 1, 1);

            }

            // imgcolor goes last, after safe, so it can be empty without leaving a stray
            // separator.
            return as_query + as_epq + as_oq + as_eq
                + imgtype + imgsz + imgw + imgh + as_filetype + imgc  + as_sitesearch + safe + imgcolor;
        }
    }
}
