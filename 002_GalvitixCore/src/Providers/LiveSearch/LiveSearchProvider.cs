/*
 * Adapts the Bing image search web service to the provider interface. It maps LiveSearch options
 * onto a single image-only SearchRequest, sends it and converts each image result into a Picture
 * with thumbnail and original sizes. Null comes back when the options are of the wrong type or the
 * response has no image section.
 */
using System;
using System.Collections.Generic;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Controls.SearchOptions;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.LiveSearch.Impl;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.LiveSearch
{
    [ProviderAttribute(
        Guid                       = "daf52a12-50f6-412f-87a1-a8265f06f585",
        Position                   = 7000,
        DisplayName                = "Bing",
        IsExternal                 = true,
        IsEmptySearchEnabled       = false,
        MaxResultsPerSearch        = 50,
        SearchOptionsType          = typeof(LiveSearchSearchOptions),
        SearchOptionsControlType   = typeof(LiveSearchSearchOptionsControl),
        SearchInputControlType     = typeof(KeywordHistorySearchTextBox),
        IconUri                    = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/Bing.png",
        LogoUri                    = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/Bing.png",
        IsLimited                  = true,
        LimitCount                 = 1000
    )]
    class LiveSearchProvider : IProvider
    {
        private const string APP_ID = "YOUR_BING_APP_ID";

        private readonly ProviderType ms_providerType =
            new ProviderType(typeof(LiveSearchProvider));

        #region Methods

        /// <summary>
        /// Like the other providers, noResultsMeansEnd is always true and null signals a failed
        /// search rather than an empty one.
        /// </summary>
        public List<Picture> Search(ProviderSearchOptions searchOptions,
            out int totalResultsCount, out bool noResultsMeansEnd)
        {
            noResultsMeansEnd = true;
            // get options
            LiveSearchSearchOptions options = searchOptions as LiveSearchSearchOptions;
            if (options == null)
            {
                if (Log.Error())
                {
                    Log.Error("Got wrong search options for {0}", ms_providerType.DisplayName);
                }
                totalResultsCount = 0;
                return null;
            }
            // Set before the service call so the out value is 0 when the response is empty and
            // null is returned.
            totalResultsCount = 0;

            // search
            LiveSearchService service = new LiveSearchService();
            SearchRequest request = new SearchRequest();
            request.AppId = APP_ID;
            request.Sources = new SourceType[] { SourceType.Image };
            request.Image = new ImageRequest();
            // Offset and Count are unsigned. Each optional value is sent only when its matching
            // Specified flag is set, so each assignment is paired with one.
            request.Image.Offset = (uint) options.StartIndex;
            request.Image.OffsetSpecified = true;
            request.Image.Count = (uint) options.Count;
            request.Image.CountSpecified = true;
            request.Image.Filters = options.Filters;
            request.Query = options.Query;
            // SafeSearch is cast straight to AdultOption, so its numeric values must line up with
            // that enum.
            request.Adult = (AdultOption) options.SafeSearch;
            request.AdultSpecified = true;
            request.UILanguage = "en-US";
            SearchResponse response = null;

            response = service.Search(request);

            // return null if the response is empty
            if (response == null || response.Image == null)
            {
                return null;
            }

            List<Picture> results = new List<Picture>();
            foreach (ImageResult image in response.Image.Results)
            {
                if (image != null)
                {
                    Picture picture = new Picture(image.DisplayUrl, StringUtil.FileNameToTitle(image.Title), ms_providerType);
                    // File sizes are integer-divided by 1024, so 52000 becomes 50. When a size is
                    // not specified, 0 is stored instead.
                    picture.Sizes.Add(Size.Thumbnail, image.Thumbnail.Url, (int)image.Thumbnail.Width, (int)image.Thumbnail.Height, 
                        image.Thumbnail.FileSizeSpecified ? ((int)image.Thumbnail.FileSize) / 1024 : 0);
                    picture.Sizes.Add(Size.Original, image.MediaUrl, (int)image.Width, (int)image.Height,
                        image.FileSizeSpecified ? ((int)image.FileSize) / 1024 : 0);
                    results.Add(picture);
                }
            }
            // The service's overall total for the query, not the number of pictures built here.
            totalResultsCount = (int)response.Image.Total;
            return results;
        }

        #endregion // Methods
    }
}
