/*
 * Runs a keyword search against the Photobucket API and turns one page of image results into
 * Picture objects. The requested page is converted to a count and page number, and results before
 * the page's skip offset are dropped. Each remaining item gets a thumbnail entry and a full-size
 * entry, with the full size used as its preview. A null API result is logged and returned as null
 * with a zero total.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Galvitix.Core.Client;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.Photobucket.Impl;
using Galvitix.Core.Providers.Photobucket.Impl.Results;
using Galvitix.Core.Search;
using Galvitix.Core.Utils;
using Galvitix.Core.Client.Controls;

namespace Galvitix.Core.Providers.Photobucket
{
    [Provider(
        Guid = "cc5791cb-0981-465e-9c1a-692038999db7",
        Position = 9000,
        DisplayName = "Photobucket",
        IsExternal = true,
        IsEmptySearchEnabled = false,
        MaxResultsPerSearch = 50,
        SearchOptionsType = typeof(ProviderSearchOptions),
        SearchInputControlType = typeof(KeywordHistorySearchTextBox),
        IconUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/Photobucket.png",
        LogoUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/Photobucket.png"
        )]
    class PhotobucketProvider : IProvider
    {
        private static readonly ProviderType ms_providerType = new ProviderType(typeof(PhotobucketProvider));
        private const string API_KEY = "YOUR_PHOTOBUCKET_API_KEY";
        private const string API_SECRET = "YOUR_PHOTOBUCKET_API_SECRET";

        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            // Set before anything else so every return path, including the null one, reports that
            // an empty result ends the search.
            noResultsMeansEnd = true;
            var pageDetails = searchOptions.ToPageDetails(ms_providerType.MaxResultsPerSearch);

            PhotobucketApi api = new PhotobucketApi(API_KEY, API_SECRET);
            // PageNumber is passed plus one, so page 0 of pageDetails asks the API for page 1.
            var searchResult = api.Search2(searchOptions.Query, pageDetails.Count, pageDetails.Count, pageDetails.PageNumber + 1, 0, 0, PhotobucketResultType.Image, true);

            if (searchResult == null)
            {
                if(Log.Error())
                    Log.Error("Got null results in photobucket provider");

                totalResultsCount = 0;
                return null;
            }
                
            var list = new List<Picture>();

            for (int i = 0; i < searchResult.PrimaryMedia.Count; i++)
            {
                // Items before Skip are dropped: with Skip 5 and 20 primary media items, indices 5
                // through 19 become 15 pictures.
                if (i >= pageDetails.Skip)
                {
                    var media = searchResult.PrimaryMedia[i];

                    if (media != null)
                    {

                        // A blank title falls back to one built from the media file name.
                        string title = !StringUtil.IsNullOrBlank(media.Title) ? media.Title : StringUtil.FileNameToTitle(media.Name);
                        Picture picture = new PhotoBucketPicture(
                            media.BrowseUrl.ToString(),
                            title,
                            media.AlbumUrl == null ? null : media.AlbumUrl.ToString(),
                            media.UserName,
                            media.UploadDate);

                        picture.Sizes.Add(Size.Thumbnail, media.Thumb.ToString(), 0, 0, 0);
                        picture.Sizes.Add(Size.Original, media.Url.ToString(), 0, 0, 0);
                        picture.PreviewSize = Size.Original;

                        list.Add(picture);
                    }
                }
            }

            // The total comes from the API, not from the list length, so it can exceed the number
            // of pictures returned here.
            totalResultsCount = (int) searchResult.TotalResults;
            return list;
        }
    }
}
