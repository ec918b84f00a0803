/*
 * Runs a Dreamstime search for the program's provider model. It converts the generic paging and
 * the Dreamstime-specific options into a DreamstimeApiSearchOptions request and adds the account
 * credentials and paging. It then calls DreamstimeApi.Search and turns each returned image into a
 * Picture for sale with thumbnail and small sizes. The attribute describes the provider to the
 * rest of the program, including its option and control types and its limit of 200 results per
 * search.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.Dreamstime.Impl;
using Galvitix.Core.Logging;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Controls.SearchOptions;

namespace Galvitix.Core.Providers.Dreamstime
{
    [ProviderAttribute
    (
        Guid                    = "36f90c2d-1b66-4bf5-9663-1a8d7563b2c2",
        Position                = 15000,
        DisplayName             = "Dreamstime",
        IsExternal              = true,
        IsCommercial            = true,
        IsEmptySearchEnabled    = false,
        MaxResultsPerSearch     = 200,
        SearchOptionsType       = typeof(DreamstimeSearchOptions),
        SearchOptionsControlType = typeof(DreamstimeSearchOptionsControl),
        SearchInputControlType  = typeof(KeywordHistorySearchTextBox),
        IconUri                 = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/Dreamstime.png",
        LogoUri                 = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/Dreamstime.png"
    )]
    internal class DreamstimeProvider : IProvider
    {
        #region Constants

        /// <summary>
        /// Sent with every request as the username and password query parameters built by
        /// DreamstimeApiSearchOptions.ToString.
        /// </summary>
        private const string USERNAME = "YOUR_DREAMSTIME_USERNAME";
        private const string PASSWORD = "YOUR_DREAMSTIME_PASSWORD";

        #endregion Constants

        #region Data Members

        /// <summary>
        /// Built from this class; its MaxResultsPerSearch bounds the paging, and it tags every
        /// Picture with its source provider.
        /// </summary>
        private readonly ProviderType ms_providerType = new ProviderType(typeof(DreamstimeProvider));

        #endregion Data Members

        #region Methods
            #region Public Instance Methods

        /// <summary>
        /// Options of any other type are rejected with a logged error, a null list and a total of
        /// 0. noResultsMeansEnd is true on every path. Exceptions from the API call are not caught
        /// here.
        /// </summary>
        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            noResultsMeansEnd = true;

            DreamstimeSearchOptions dreamstimeSearchOptions = searchOptions as DreamstimeSearchOptions;

            if (dreamstimeSearchOptions == null)
            {
                if (Log.Error())
                    Log.Error("Got wrong search options for Dreamstime provider");

                totalResultsCount = 0;

                return null;
            }

            // Search options
            Galvitix.Core.Search.PageDetails pagingDetails       = searchOptions.ToPageDetails(ms_providerType.MaxResultsPerSearch);
            DreamstimeApiSearchOptions dreamstimeSearchOptionsIm = dreamstimeSearchOptions.ToDreamstimeApiSearchOptions();

            dreamstimeSearchOptionsIm.UserName     = USERNAME;
            dreamstimeSearchOptionsIm.Password     = PASSWORD;
            // The request page is PageNumber + 1, so PageNumber 0 asks for page 1.
            dreamstimeSearchOptionsIm.Page         = pagingDetails.PageNumber + 1;
            dreamstimeSearchOptionsIm.ItemsPerPage = pagingDetails.Count;

            // Search
            DreamstimeApi api                = new DreamstimeApi();
            DreamstimeSearchResults results  = api.Search(dreamstimeSearchOptionsIm);
            List<Picture> pictures           = new List<Picture>();

            // The results before the start index on the page are left out.
            for (int index = pagingDetails.Skip; index < results.Images.Count; index++)
            {
                DreamstimeImage image = results.Images[index];
                // Null entries are passed over, so they produce no Picture.
                if (image == null)
                {
                    continue;
                }

                Picture picture      = new Picture(image.Url, image.Title, ms_providerType);
                // The medium thumbnail becomes the Thumbnail size and the large thumbnail the
                // Small size, and Small is used as the preview.
                picture.Sizes.Add(Size.Thumbnail, image.MediumThumbnailUrl);
                picture.Sizes.Add(Size.Small, image.LargeThumgnailUrl);
                picture.PreviewSize  = Size.Small;
                picture.IsForSale    = true;
                picture.Copyright.Text = "Dreamstime.com";

                pictures.Add(picture);
            }

            // The total comes from the response's count, not from the number of pictures built
            // here.
            totalResultsCount = results.TotalResults;

            return pictures;
        }

            #endregion Public Instance Methods

        #endregion Methods
    }
}
