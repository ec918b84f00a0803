/*
 * Plugs the Crestock stock photo site into the search framework. The attribute declares its
 * display data, limits and option controls, and Search turns generic options into a paged
 * CrestockApi call and maps each image to a Picture. The two regular expressions CrestockApi uses
 * to read results live in static fields shared by all instances. The static constructor loads
 * saved overrides from AppSettings, and Initialize replaces them at run time and saves them back.
 * Because the static constructor runs before Initialize's body, values passed to Initialize win
 * over saved ones.
 */
using System;
using System.Collections.Generic;
using Galvitix.Core.Providers.Crestock.Impl;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers;
using Galvitix.Core.Utils;
using Galvitix.Core.Logging;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Controls.SearchOptions;
using Galvitix.Core.Providers.Crestock;
using Galvitix.Core.Search;
using Galvitix.Core.Settings.App;

namespace Galvitix.Core.Providers.Crestock
{
    [ProviderAttribute(Guid = "71717820-413b-41f4-af15-00268d377e1d", 
        Position = 14000, 
        DisplayName = "Crestock", 
        IsExternal = true,
        IsCommercial = true,
        IsEmptySearchEnabled = false,
        MaxResultsPerSearch = 40,
        SearchOptionsType = typeof(CrestockSearchOptions),
        SearchOptionsControlType = typeof(CrestockSearchOptionsControl),
        SearchInputControlType = typeof(KeywordHistorySearchTextBox),
        IconUri = @"pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/" + "Crestock.png",
        LogoUri = @"pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/" + "Crestock.png")]
    internal class CrestockProvider : IProvider
    {
        private const string AFFILIATE_ID = "90142";
        private readonly ProviderType ms_providerType = new ProviderType(typeof(CrestockProvider));

        #region C'tor

        static CrestockProvider()
        {
            // Blank, whitespace or null saved values are skipped, so CrestockApi keeps its own
            // default patterns.
            if (!StringUtil.IsWhitespaceOrNullOrBlank(AppSettings.Providers.CrestockImageRegex))
            {
                CrestockApi.ImageRegex = AppSettings.Providers.CrestockImageRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(AppSettings.Providers.CrestockTotalResultsRegex))
            {
                CrestockApi.TotalResultsRegex = AppSettings.Providers.CrestockTotalResultsRegex;
            }
        }

        public static void Initialize(string imageRegex, string totalResultsRegex)
        {
            if (!StringUtil.IsWhitespaceOrNullOrBlank(imageRegex))
            {
                CrestockApi.ImageRegex = imageRegex;
                // Writing to AppSettings lets the static constructor pick the same pattern up on
                // the next start.
                AppSettings.Providers.CrestockImageRegex = imageRegex;
            }
            if (!StringUtil.IsWhitespaceOrNullOrBlank(totalResultsRegex))
            {
                CrestockApi.TotalResultsRegex = totalResultsRegex;
                AppSettings.Providers.CrestockTotalResultsRegex = totalResultsRegex;
            }
        }

        #endregion

        #region IProvider implementation

        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            // This is always true here, whatever the result count.
            noResultsMeansEnd = true;
            CrestockSearchOptions crestockSearchOptions = searchOptions as CrestockSearchOptions;
            if (crestockSearchOptions == null)
            {
                // A mismatched options type yields null rather than an empty list, with the total
                // set to 0.
                if (Log.Error()) Log.Error("Got wrong search options for Crestock provider");
                totalResultsCount = 0;
                return null;
            }

            // The site counts pages from 1; the results before the start index on the page are
            // left out below.
            PageDetails pageDetails = crestockSearchOptions.ToPageDetails(ms_providerType.MaxResultsPerSearch);
            CrestockApiSearchOptions options = crestockSearchOptions.ToCrestockApiSearchOptions();
            // Worked example: a PageDetails with PageNumber 2, Count 40 and Skip 5 asks the site
            // for page 3 with 40 per page. The loop below then keeps images 5 to 39, at most 35
            // pictures.
            options.Page = pageDetails.PageNumber + 1;
            options.PerPage = pageDetails.Count;

            CrestockApi api = new CrestockApi(AFFILIATE_ID);
            CrestockSearchResults results = api.Search(options);

            List<Picture> pictures = new List<Picture>();
            // Null entries in the returned list are skipped, so the output can hold fewer pictures
            // than the page.
            for (int index = pageDetails.Skip; index < results.Images.Count; index++)
            {
                CrestockImage image = results.Images[index];
                if (image != null)
                {
                    Picture picture = new Picture(image.AffiliateUrl, image.Title, ms_providerType);
                    picture.Sizes.Add(Size.Thumbnail, image.ThumbnailUrl);
                    picture.Sizes.Add(Size.Small, image.SmallUrl);
                    picture.PreviewSize = Size.Small;
                    picture.IsForSale = true;
                    picture.Copyright.Text = "Crestock.com";
                    picture.DisplayUrl = image.Url;
                    picture.Owner.UserName = image.Owner;
                    foreach (CrestockLicense license in image.Licenses)
                    {
                        picture.MicrostockLicenses.Add((PictureMicrostockLicense)license, new PictureMicrostockLicenseDetails());
                    }
                    pictures.Add(picture);
                }
            }

            // The total is what the site reports, not the number of pictures returned here.
            totalResultsCount = results.TotalResults;
            return pictures;
        }

        #endregion
        
        
    }
}
