/*
 * Turns a Fotolia search into the application's generic Picture list. The attribute registers the
 * provider's metadata and the option, option-control and input-control types it works with. Search
 * checks that it got FotoliaSearchOptions, converts them to API options, runs one FotoliaApi query
 * and maps each returned photo to a FotoliaPicture with two sizes, a display URL and per-license
 * prices.
 */
using System.Collections.Generic;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.Fotolia.Impl;
using Size = Galvitix.Core.Pictures.Size;

namespace Galvitix.Core.Providers.Fotolia
{
	/// <summary>
	/// Empty searches are disabled and at most 64 results are requested per search.
	/// </summary>
	[Provider(
		Guid = "9b27e5c1-4d8f-4a63-b5e2-08f3c6d17a4e",
		Position = 18000,
		DisplayName = "Fotolia",
		IsExternal = true,
		IsCommercial = true,
		IsEmptySearchEnabled = false,
		MaxResultsPerSearch = 64,
		SearchOptionsType = typeof(FotoliaSearchOptions),
		SearchOptionsControlType = typeof(Client.Controls.SearchOptions.FotoliaSearchOptionsControl),
		SearchInputControlType = typeof(Client.Controls.KeywordHistorySearchTextBox),
		IconUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/Fotolia.png",
		LogoUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/Fotolia.png")]
	internal class FotoliaProvider : IProvider
	{
		const string API_KEY = "YOUR_FOTOLIA_API_KEY";
		const string PARTNET_ID = "YOUR_FOTOLIA_PARTNER_ID";

		/// <summary>
		/// Returns null with a zero total on wrong options, otherwise a list that may be shorter
		/// than the API's photo list because null entries are dropped.
		/// </summary>
		public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
		{
			// Assigned first so the out parameter is set on the early-return path too.
			noResultsMeansEnd = true;
			var fotoliaSearchOptions = searchOptions as FotoliaSearchOptions;
			if (fotoliaSearchOptions == null)
			{
				if (Log.Error())
					Log.Error("Got wrong search options for Fotolia provider");
				totalResultsCount = 0;
				return null;
			}

			var fotoliaApiSearchOptions = fotoliaSearchOptions.ToFotoliaApiSearchOptions();
			var api = new FotoliaApi(API_KEY);
			var searchResult = api.Search(fotoliaApiSearchOptions);
			var pictures = new List<Picture>();
			foreach (var photo in searchResult.Photos)
			{
				if (photo == null)
					continue;
				var fotoliaPicture = new FotoliaPicture(photo.Id, photo.AffiliationUrl, photo.Title, photo.CreatorName);
				
				// The API's 110-pixel thumbnail becomes the Thumbnail size and its 400-pixel one
				// the Small size, which is also used for preview.
				fotoliaPicture.Sizes.Add(Size.Thumbnail, photo.SmallThumbnail.Url, photo.SmallThumbnail.Width,
				                photo.SmallThumbnail.Height);
				
				fotoliaPicture.Sizes.Add(Size.Small, photo.LargeThumbnail.Url, photo.LargeThumbnail.Width,
				                photo.LargeThumbnail.Height);

				fotoliaPicture.PreviewSize = Size.Small;

				fotoliaPicture.DisplayUrl = photo.AffiliationUrl.Replace("api.", "www.");

				if (fotoliaPicture.DisplayUrl.Contains("/partner"))
				{
					fotoliaPicture.DisplayUrl = fotoliaPicture.DisplayUrl.Substring(0, fotoliaPicture.DisplayUrl.IndexOf("/partner"));
				}
				else
				{
					fotoliaPicture.Url += "/partner/" + PARTNET_ID;
				}

				foreach (var license in photo.Licenses)
				{
					var licenseDetails = new PictureMicrostockLicenseDetails();
					licenseDetails.Price = license.Value.Price;
					// The cast maps licenses by their underlying numeric value, so both enums must
					// keep matching values.
					fotoliaPicture.MicrostockLicenses.Add((PictureMicrostockLicense)license.Key, licenseDetails);
				}
				pictures.Add(fotoliaPicture);
			}

			// The API's total across all pages, not the number of pictures returned here.
			totalResultsCount = searchResult.TotalResults;

			return pictures;
		}
	}
}
