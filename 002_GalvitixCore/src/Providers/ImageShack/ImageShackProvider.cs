/*
 * Runs an ImageShack search for one page of results and turns each returned image into a Picture
 * with a thumbnail size and an original size, using the original as preview. The start index is
 * split into a 49-result page and a skip count, and the API is asked for the extra skipped items,
 * which are then dropped. A null API result is logged and gives a null list with a total of 0;
 * otherwise the total is reported as -1.
 */
using System.Collections.Generic;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.ImageShack.Impl;

namespace Galvitix.Core.Providers.ImageShack
{
    [Provider(
        Guid = "c3e1a8d4-7f52-4b96-8e0a-2d6b9f41c573",
        Position = 17000,
        DisplayName = "ImageShack",
        IsExternal = true,
        IsEmptySearchEnabled = false,
        MaxResultsPerSearch = 49,
        SearchOptionsType = typeof(ProviderSearchOptions),
        SearchInputControlType = typeof(Client.Controls.KeywordHistorySearchTextBox),
        IconUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/ImageShack.png",
        LogoUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/ImageShack.png")]
    internal class ImageShackProvider : IProvider
    {
        /// <summary>
        /// Provider identity attached to every Picture built here.
        /// </summary>
        private readonly ProviderType ms_providerType = new ProviderType(typeof(ImageShackProvider));
        
        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            noResultsMeansEnd = true;

            // Pages hold 49 results, so start index 98 gives page 2; the results before the
            // start index on that page are gathered too, and left out below.
            int page = searchOptions.StartIndex / 49;
            int skip = searchOptions.StartIndex % 49;
            
            ImageShackApiSearchOptions apiSearchOptions = new ImageShackApiSearchOptions();
            apiSearchOptions.StartIndex = searchOptions.StartIndex;
            // Asking for skip more items still leaves Count after the drop: StartIndex 100 and
            // Count 20 give page 2 and skip 2, so 22 images are requested and images 2 to 21 are
            // kept.
            apiSearchOptions.Count = searchOptions.Count + skip;
            apiSearchOptions.Query = searchOptions.Query;
            apiSearchOptions.Page = page;

            ImageShackApi imageShackApi = new ImageShackApi();
            ImageShackImagesSearchResult imageShackImagesSearchResult = imageShackApi.Search(apiSearchOptions);

            if (imageShackImagesSearchResult == null)
            {
                if (Log.Error())
                {
                    Log.Error("Got null results in ImageShack provider");
                }

                totalResultsCount = 0;
                // Callers get null here, not an empty list.
                return null;
            }

            List<Picture> result = new List<Picture>();

            // If fewer than skip images come back, the loop never runs and the list is empty; null
            // images are left out.
            for (int index = skip; index < imageShackImagesSearchResult.Images.Count; index++)
            {
                ImageShackImage imageShackImage = imageShackImagesSearchResult.Images[index];
                if (imageShackImage != null)
                {
                    Picture picture = new Picture(imageShackImage.Url, imageShackImage.Title, ms_providerType);
                    picture.Sizes.Add(Size.Thumbnail, imageShackImage.ThumbnailUrl);
                    picture.Sizes.Add(Size.Original, imageShackImage.Url, imageShackImage.Width, imageShackImage.Height);
                    picture.PreviewSize = Size.Original;
                    result.Add(picture);
                }
            }
            
            totalResultsCount = -1;

            return result;
        }
    }
}
