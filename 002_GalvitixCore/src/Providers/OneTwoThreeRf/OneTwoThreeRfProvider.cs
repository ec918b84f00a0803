/*
 * Runs one 123RF search for a generic provider request. It rejects options of the wrong type,
 * turns the generic paging into an API page number and page size, and calls the API wrapper once.
 * Each returned image becomes a picture with a thumbnail size and a small size. The total count
 * comes from the API response, and the end-of-results flag is always true.
 */
using System.Collections.Generic;

using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.OneTwoThreeRf.Impl;
using Galvitix.Core.Search;
using Galvitix.Core.Settings;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.OneTwoThreeRf
{
	[Provider(
		Guid = "5d0f2c6e-3b8a-4e51-9c27-a41e7f6b93d2",
		Position = 16000,
		DisplayName = "123RF",
		IsExternal = true,
		IsCommercial = true,
		IsEmptySearchEnabled = false,
		MaxResultsPerSearch = 99,
		SearchOptionsType = typeof(OneTwoThreeRfSearchOptions),
		SearchOptionsControlType = typeof(Client.Controls.SearchOptions.OneTwoThreeRfSearchOptionsControl),
		SearchInputControlType = typeof(Client.Controls.KeywordHistorySearchTextBox),
		IconUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/OneTwoThreeRf.png",
		LogoUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/OneTwoThreeRf.png")]
	internal class OneTwoThreeRfProvider : IProvider
	{
		private const string API_KEY = "YOUR_API_KEY";
		private const string AFFILIATE_CODE = "YOUR_AFFILIATE_CODE";

		public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
		{
			noResultsMeansEnd = true;

			OneTwoThreeRfSearchOptions oneTwoThreeRfSearchOptions = searchOptions as OneTwoThreeRfSearchOptions;
			if (oneTwoThreeRfSearchOptions == null)
			{
				if (Log.Error()) Log.Error("Got wrong search options for OneTwoThreeRf provider");
				totalResultsCount = 0;
				return null;
			}
			// The page layout is worked out against this provider's maximum results per search,
			// which is 99 in the attribute above.
			PageDetails pageDetails = searchOptions.ToPageDetails(ms_providerType.MaxResultsPerSearch);

			OneTwoThreeRfApiSearchOptions apiSearchOptions = oneTwoThreeRfSearchOptions.ToOneTwoThreeRfApiSearchOptions();
			// PageNumber is shifted by one, so PageNumber 0 requests API page 1.
			apiSearchOptions.Page = pageDetails.PageNumber + 1;
			apiSearchOptions.PerPage = pageDetails.Count;

			OneTwoThreeRfApi oneTwoThreeRfApi = new OneTwoThreeRfApi(API_KEY, AFFILIATE_CODE);
			OneTwoThreeRfSearchResult apiResult = oneTwoThreeRfApi.Search(apiSearchOptions);

			List<Picture> results = new List<Picture>();
			// The results before the start index on the page are left out.
			for (int index = pageDetails.Skip; index < apiResult.Images.Count; index++)
			{
				OneTwoThreeRfImage apiImage = apiResult.Images[index];
				// Null entries are dropped, so the list can hold fewer items than the page.
				if (apiImage == null) continue;
				results.Add(new OneTwoThreeRfPicture(apiImage.Id, apiImage.AffiliateUrl, apiImage.Description));

				// The comp URL is stored as the Small size and also serves as the preview.
				results[results.Count - 1].Sizes.Add(Size.Thumbnail, apiImage.ThumbnailUrl);
				results[results.Count - 1].Sizes.Add(Size.Small, apiImage.CompUrl);
				results[results.Count - 1].PreviewSize = Size.Small;
				results[results.Count - 1].DisplayUrl = apiImage.Url;
			}

			totalResultsCount = apiResult.TotalResults;

			return results;
		}

		/// <summary>
		/// Built from this class's type, and read by Search only for the maximum number of results.
		/// </summary>
		private readonly ProviderType ms_providerType = new ProviderType(typeof(OneTwoThreeRfProvider));
	}
}
