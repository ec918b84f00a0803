/*
 * Holds the Google image search settings and turns them into the internal
 * Impl.GoogleImagesSearchOptions request. Most enums are mapped by numeric cast, so each public
 * enum must keep the same underlying values as its Impl counterpart; Wallpaper and ExactSize sizes
 * are the exceptions and are translated by hand. Clone copies every setting with its own Colors
 * list, and IsDefaultOptions reports whether the Google-specific fields still hold their
 * constructor values.
 */
using System.Collections.Generic;
using System.Linq;

namespace Galvitix.Core.Providers.Google
{
    /// <summary>
    /// Represents Google specific search options per provider.
    /// </summary>
    public class GoogleSearchOptions : KeywordSearchOptions
    {
        /// <summary>
        /// Read only when ImageSize is ExactSize.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }
        public string Site { get; set; }
        public GoogleImageType ImageType { get; set; }
        public GoogleImageSize ImageSize { get; set; }
        public GoogleImageColoration ImageColor { get; set; }
        public GoogleImageFileType FileType { get; set; }
        public GoogleImagesSafeSearch SafeSearch { get; set; }

        public List<GoogleImageColor> Colors { get; set; }

        public GoogleSearchOptions()
        {
            Site = string.Empty;
            Width = 0;
            Height = 0;

            AnyWordQuery = string.Empty;
            AllWordsQuery = string.Empty;
            NotRelatedQuery = string.Empty;
            ExactPhraseQuery = string.Empty;

            ImageType = GoogleImageType.Any;
            ImageSize = GoogleImageSize.Any;
            ImageColor = GoogleImageColoration.Any;
            FileType = GoogleImageFileType.Any;
            SafeSearch = GoogleImagesSafeSearch.Images;

            Colors = new List<GoogleImageColor>();
        }

        /// <summary>
        /// Builds the internal request, copying paging and query text directly and casting each
        /// enum to its Impl twin.
        /// </summary>
        internal Impl.GoogleImagesSearchOptions ToGoogleImagesSearchOptions()
        {
            var imageSearchOptions = new Impl.GoogleImagesSearchOptions
                                                {
                                                    StartIndex = StartIndex,
                                                    Count = Count,
                                                    Site = Site,
                                                    AnyWordQuery = AnyWordQuery,
                                                    AllWordsQuery = AllWordsQuery,
                                                    NotRelatedQuery = NotRelatedQuery,
                                                    ExactPhraseQuery = ExactPhraseQuery,

                                                    ImageType = (Impl.GoogleImageType) ImageType
                                                };

            // Wallpaper asks for images matching the primary screen: on a 1920x1080 screen the
            // request carries Width 1920, Height 1080 and size Any. With no primary screen it
            // falls back to ExtraLarge.
            if (ImageSize == GoogleImageSize.Wallpaper)
            {
                if (System.Windows.Forms.Screen.PrimaryScreen == null)
                {
                    imageSearchOptions.ImageSize = Impl.GoogleImageSize.ExtraLarge;
                }
                else
                {
                    imageSearchOptions.ImageSize = Impl.GoogleImageSize.Any;
                    System.Drawing.Rectangle resolution = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                    imageSearchOptions.Width = resolution.Width;
                    imageSearchOptions.Height = resolution.Height;
                }
            }
            else if (ImageSize == GoogleImageSize.ExactSize)
            {
                imageSearchOptions.ImageSize = Impl.GoogleImageSize.Any;
                imageSearchOptions.Width = Width;
                imageSearchOptions.Height = Height;
            }
            else
            {
                // Every other size maps by numeric cast.
                imageSearchOptions.ImageSize = (Impl.GoogleImageSize)ImageSize;
            }

            imageSearchOptions.ImageColoration = (Impl.GoogleImageColoration) ImageColor;
            imageSearchOptions.FileType = (Impl.GoogleImageFileType) FileType;
            imageSearchOptions.SafeSearch = (Impl.GoogleImagesSafeSearch) SafeSearch;

            // A new list is built element by element, so an empty Colors gives an empty list.
            var colors = new List<Impl.GoogleImageColor>();
            foreach (GoogleImageColor color in Colors)
            {
                colors.Add((Impl.GoogleImageColor) color);
            }
            imageSearchOptions.Colors = colors;

            return imageSearchOptions;
        }

        /// <summary>
        /// Colors.ToList() gives the clone its own list, so editing one object's colors does not
        /// affect the other.
        /// </summary>
        public override ProviderSearchOptions Clone()
        {
            return new GoogleSearchOptions()
            {
                Count = Count,
                Query = Query,
                StartIndex = StartIndex,
                Site = Site,
                Width = Width,
                Height = Height,
                AnyWordQuery = AnyWordQuery,
                AllWordsQuery = AllWordsQuery,
                NotRelatedQuery = NotRelatedQuery,
                ExactPhraseQuery = ExactPhraseQuery,
                ImageType = ImageType,
                ImageSize = ImageSize,
                ImageColor = ImageColor,
                FileType = FileType,
                SafeSearch = SafeSearch,
                Colors = Colors.ToList()
            };
        }


        /// <summary>
        /// Checks only the Google fields set in the constructor. Colors and the query strings are
        /// ignored, so options with only colors chosen still count as default. A null Site does not
        /// equal string.Empty and so makes this false.
        /// </summary>
        public override bool IsDefaultOptions
        {
            get
            {
                return (Site == string.Empty
                    && Width == 0
                    && Height == 0
                    && ImageType == GoogleImageType.Any
                    && ImageSize == GoogleImageSize.Any
                    && ImageColor == GoogleImageColoration.Any
                    && FileType == GoogleImageFileType.Any
                    && SafeSearch == GoogleImagesSafeSearch.Images);
            }
        }
    }
}
