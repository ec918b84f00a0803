/*
 * Runs a Yahoo! image search for the provider framework and turns each result into a Picture.
 * Search checks that it got YahooSearchOptions, sends them through a YahooImageSearchRequest and
 * builds one picture per non-null result. Each picture gets a thumbnail size when the result has
 * one, and an original size that is also the preview. The out values report the total the service
 * gave and that an empty page ends the search.
 */
using System.Collections.Generic;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Controls.SearchOptions;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.Yahoo.Impl;

namespace Galvitix.Core.Providers.Yahoo
{
    /// <summary>
    /// The attribute describes the provider to the framework, including up to 50 results per
    /// search, no empty searches, and the option and input control types.
    /// </summary>
    [ProviderAttribute(
        Guid                       = "e6b4f1d2-9a37-4c85-b0e1-57c2d8a3f694",
        Position                   = 4000,
        DisplayName                = "Yahoo!",
        IsExternal                 = true,
        IsEmptySearchEnabled       = false,
        MaxResultsPerSearch        = 50,
        IsAsync                    = false,
        SearchOptionsType          = typeof(YahooSearchOptions),
        SearchOptionsControlType   = typeof(YahooSearchOptionsControl),
        SearchInputControlType     = typeof(KeywordHistorySearchTextBox),
        IconUri                    = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/Yahoo.png",
        LogoUri                    = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/Yahoo.png",
        IsLimited                  = true,
        LimitCount                 = 1000
    )]
    class YahooProvider : IProvider
    {
        private const string APP_ID = "YOUR_YAHOO_APP_ID";

        private readonly ProviderType ms_providerType = new ProviderType(typeof(YahooProvider));

        #region Methods

        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            // Set first, so the early return for wrong options still leaves zero results and
            // noResultsMeansEnd true.
            noResultsMeansEnd = true;
            totalResultsCount = 0;

            YahooSearchOptions options = searchOptions as YahooSearchOptions;
            if (options == null)
            {
                if (Log.Error())
                {
                    Log.Error("Got wrong search options for {0}", ms_providerType.DisplayName);
                }
                // The caller gets null, not an empty list, in this case.
                return null;
            }

            // Exceptions from the service call are not caught here and go to the caller.
            var request = new YahooImageSearchRequest { ApplicationId = APP_ID, SearchOptions = options };
            YahooImageSearchResponse response = request.GetResponse();

            List<Picture> results = new List<Picture>();
            if (response.Results != null)
            {
                foreach (YahooImageResult image in response.Results)
                {
                    if (image == null)
                    {
                        continue;
                    }

                    Picture picture = new Picture(image.Url, image.Title, ms_providerType);
                    picture.DisplayUrl = image.RefererUrl;
                    if (image.Thumbnail != null)
                    {
                        picture.Sizes.Add(Size.Thumbnail, image.Thumbnail.Url, image.Thumbnail.Width, image.Thumbnail.Height);
                    }
                    // The original size records the file size divided by 1024.
                    picture.Sizes.Add(Size.Original, image.Url, image.Width, image.Height, image.FileSize / 1024);
                    picture.PreviewSize = Size.Original;
                    results.Add(picture);
                }
            }

            totalResultsCount = response.TotalResultsAvailable;
            return results;
        }

        #endregion // Methods
    }
}
