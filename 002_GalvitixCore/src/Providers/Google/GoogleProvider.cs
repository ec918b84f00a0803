/*
 * Adapts the Google image search in the Impl namespace to the provider interface. Search converts
 * Google-specific options, runs one search through GoogleImages and turns each returned image into
 * a Picture with a thumbnail size and an original size. GoogleImages uses patterns to parse
 * results, and these can come from application settings. The static constructor applies them
 * before the class is first used. Initialize replaces them at run time and also writes each new
 * value back to the settings, so the two stay the same.
 */
using System.Collections.Generic;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Controls.SearchOptions;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.Google.Impl;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.Google
{
    /// <summary>
    /// SearchOptionsType names the options class that Search expects; options of any other type
    /// make Search return null.
    /// </summary>
    [ProviderAttribute(
        Guid                       = "ff379d30-0e19-4d17-b1e0-5d40cc3525fa",
        Position                   = 3000,
        DisplayName                = "Google",
        IsExternal                 = true,
        IsEmptySearchEnabled       = false,
        MaxResultsPerSearch        = 150,
        SearchOptionsType          = typeof(GoogleSearchOptions),
        SearchOptionsControlType   = typeof(GoogleSearchOptionsControl),
        SearchInputControlType     = typeof(KeywordHistorySearchTextBox),
        IconUri                    = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/Google.png",
        LogoUri                    = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/Google.png",
        IsLimited                  = true,
        LimitCount                 = 1000
    )]
    class GoogleProvider : IProvider
    {
        /// <summary>
        /// Built from this class; it names the provider in log text and tags every Picture created
        /// here.
        /// </summary>
        private readonly ProviderType ms_providerType =
            new ProviderType(typeof(GoogleProvider));

        /// <summary>
        /// A setting that is null, blank or whitespace is skipped, so GoogleImages keeps the
        /// pattern it already holds for that entry.
        /// </summary>
        static GoogleProvider()
        {
            if (!StringUtil.IsWhitespaceOrNullOrBlank(AppSettings.Providers.GoogleImageRegex))
            {
                GoogleImages.ImageRegex = AppSettings.Providers.GoogleImageRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(AppSettings.Providers.GoogleLastResultRegex))
            {
                GoogleImages.LastResultRegex = AppSettings.Providers.GoogleLastResultRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(AppSettings.Providers.GoogleTotalResultsRegex))
            {
                GoogleImages.TotalResultsRegex = AppSettings.Providers.GoogleTotalResultsRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(AppSettings.Providers.GoogleDidYouMeanRegex))
            {
                GoogleImages.DidYouMeanRegex = AppSettings.Providers.GoogleDidYouMeanRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(AppSettings.Providers.GoogleRelatedSearchRegex))
            {
                GoogleImages.RelatedSearchRegex = AppSettings.Providers.GoogleRelatedSearchRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(AppSettings.Providers.GoogleRelatedSearchesRegex))
            {
                GoogleImages.relatedSearchesRegex = AppSettings.Providers.GoogleRelatedSearchesRegex;
            }
        }

        /// <summary>
        /// Each argument is handled on its own. A blank one leaves both the live pattern and the
        /// stored setting unchanged, so a caller can update just some patterns by passing null for
        /// the rest.
        /// </summary>
        public static void Initialize(string imageRegex, string lastResultRegex, string totalResultsRegex,
            string didYouMeanRegex, string relatedSearchRegex, string relatedSearchesRegex)
        {
            if (!StringUtil.IsWhitespaceOrNullOrBlank(imageRegex))
            {
                GoogleImages.ImageRegex = imageRegex;
                AppSettings.Providers.GoogleImageRegex = imageRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(lastResultRegex))
            {
                GoogleImages.LastResultRegex = lastResultRegex;
                AppSettings.Providers.GoogleLastResultRegex = lastResultRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(totalResultsRegex))
            {
                GoogleImages.TotalResultsRegex = totalResultsRegex;
                AppSettings.Providers.GoogleTotalResultsRegex = totalResultsRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(didYouMeanRegex))
            {
                GoogleImages.DidYouMeanRegex = didYouMeanRegex;
                AppSettings.Providers.GoogleDidYouMeanRegex = didYouMeanRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(relatedSearchRegex))
            {
                GoogleImages.RelatedSearchRegex = relatedSearchRegex;
                AppSettings.Providers.GoogleRelatedSearchRegex = relatedSearchRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(relatedSearchesRegex))
            {
                GoogleImages.relatedSearchesRegex = relatedSearchesRegex;
                AppSettings.Providers.GoogleRelatedSearchesRegex = relatedSearchesRegex;
            }
        }

        #region Methods

        /// <summary>
        /// Returns null only for options of the wrong type (with a total of 0). Returns an empty
        /// list when the start index lies past the reported total; otherwise one Picture per
        /// non-null image. noResultsMeansEnd is always true.
        /// </summary>
        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount,
            out bool noResultsMeansEnd)
        {
            noResultsMeansEnd = true;
            GoogleSearchOptions options = searchOptions as GoogleSearchOptions;
            if (options == null)
            {
                if (Log.Error())
                {
                    Log.Error("Got wrong search options for {0}", ms_providerType.DisplayName);
                }
                totalResultsCount = 0;
                return null;
            }

            GoogleImagesSearchOptions googleOptions = options.ToGoogleImagesSearchOptions();
            GoogleImages googleImages = new GoogleImages();
            GoogleImagesSearchResult result = googleImages.Search(googleOptions);
            // StartIndex is zero-based. With 40 total results, StartIndex 40 gives 41 > 40 and an
            // empty list, while StartIndex 39 still returns that page.
            if (searchOptions.StartIndex+1 > result.TotalResults)
            {
                totalResultsCount = result.TotalResults;
                return new List<Picture>();
            }

            List<Picture> pictures = new List<Picture>();
            foreach (GoogleImage image in result.Images)
            {
                if (image != null)
                {
                    Picture pic = new Picture(image.OriginalContextUrl, image.Title, ms_providerType);
                    pic.Sizes.Add(Size.Thumbnail, image.ThumbnailUrl, image.ThumbnailWidth, image.ThumbnailHeight);
                    // Only the original size carries file size and name. PreviewSize points
                    // previews at it rather than at the thumbnail.
                    pic.Sizes.Add(Size.Original, image.Url, image.Width, image.Height, image.SizeKB, image.FileName);
                    pic.ShortUrl = image.ShortUrl;
                    pic.PreviewSize = Size.Original;
                    pictures.Add(pic);
                }
            }
            // This is the total that Google reports for the query, not the number of pictures in
            // the returned list.
            totalResultsCount = result.TotalResults;
            return pictures;
        }

        #endregion // Methods
    }
}
