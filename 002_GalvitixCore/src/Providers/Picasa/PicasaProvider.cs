/*
 * Searches the public photo feed through the Google GData Photos client. Each usable entry becomes
 * a Picture with a title, an owner, thumbnail and small sizes, and the original image. The
 * Provider attribute supplies the id, display data and paging limits. Search keeps no state: each
 * call creates a new service and query.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Utils;
using Google.GData.Client;
using Google.GData.Photos;
using Google.GData.Extensions.MediaRss;
using System.Collections;
using Google.GData.Extensions;
using Galvitix.Core.Providers.Picasa;

namespace Galvitix.Core.Providers.Picasa {
	[Provider(Guid = "baa63275-a2fb-4ccf-902b-f73579d6c7d1", Position = 8000, DisplayName = "Picasa",
		IsExternal = true, IsEmptySearchEnabled = false, MaxResultsPerSearch = 100, SearchOptionsType = typeof(ProviderSearchOptions),
		SearchInputControlType = typeof(KeywordHistorySearchTextBox),
		  IconUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/Picasa.png",
		  LogoUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/Picasa.png")]

	internal class PicasaProvider : IProvider {
		private static readonly ProviderType ms_providerType = new ProviderType(typeof(PicasaProvider));
		private const string PHOTO_QUERY_URI = "http://picasaweb.google.com/data/feed/api/all";
		private const string APPLICATION_NAME = "Dalmevo";

		/// <summary>
		/// Example: StartIndex 0 with Count 100 requests entries 1 to 100. Entries without any
		/// media thumbnail are skipped, so the list can be shorter than Count. totalResultsCount
		/// still reports the feed total, or 0 when the feed is null.
		/// </summary>
		public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd) {
			// Assumptions
			noResultsMeansEnd = true;

			// Prepare the service
			PicasaService service = new PicasaService(APPLICATION_NAME);
			PhotoQuery query = new PhotoQuery(PHOTO_QUERY_URI);
			query.Query = searchOptions.Query;
			// The service counts entries from 1, the search options from 0.
			query.StartIndex = searchOptions.StartIndex + 1;
			query.NumberToRetrieve = searchOptions.Count;

			// Search
			PicasaFeed feed = service.Query(query);

			// Convert
			List<Picture> result = new List<Picture>();
			if (feed != null) {
				foreach (PicasaEntry picasaEntry in feed.Entries) {
					if ((picasaEntry != null) && (picasaEntry.Media != null) && (picasaEntry.Media.Thumbnails != null) && (picasaEntry.Media.Thumbnails.Count > 0)) {
						// The summary is preferred; when it is blank, a title is built from the
						// entry title by StringUtil.FileNameToTitle.
						string title = StringUtil.IsWhitespaceOrNullOrBlank(picasaEntry.Summary.Text) ? StringUtil.FileNameToTitle(picasaEntry.Title.Text) : picasaEntry.Summary.Text;
						Picture entry = new Picture(picasaEntry.AlternateUri.Content, title, ms_providerType);
						entry.DatePublished = picasaEntry.Published;
						if (picasaEntry.Authors.Count > 0) {
							// Decoding twice turns doubly escaped text into plain text; for
							// example, %2520 becomes %20 and then a space. Only the first author
							// is used for the owner.
							string ownerUrl = Utils.HttpUtility.UrlDecode(Utils.HttpUtility.UrlDecode(picasaEntry.Authors[0].Uri.Content));
							entry.Owner.Url = ownerUrl;
							entry.Owner.RealName = picasaEntry.Authors[0].Name;
							entry.Owner.UserName = picasaEntry.Authors[0].Email;
						}
						for (int j = 0; j < picasaEntry.Media.Thumbnails.Count; j++) {
							SortedList attributes = picasaEntry.Media.Thumbnails[j].Attributes;
							// With one thumbnail, index 0 becomes Thumbnail. With two or more,
							// index 0 is skipped, index 1 becomes Thumbnail and index 2 becomes
							// Small. Indexes above 2 are ignored, so three thumbnails give sizes
							// from indexes 1 and 2 only.
							switch (j) {
								case 0:
								case 1: {
										// This break leaves the switch, not the loop, so the next
										// thumbnail is still processed.
										if ((j == 0) && (picasaEntry.Media.Thumbnails.Count != 1)) {
											break;
										}
										string url = Utils.HttpUtility.UrlDecode(Utils.HttpUtility.UrlDecode(attributes["url"].ToString()));
										entry.Sizes.Add(Size.Thumbnail, url, int.Parse(attributes["width"].ToString()), int.Parse(attributes["height"].ToString()));
										break;
									}

								case 2: {
										string url = Utils.HttpUtility.UrlDecode(Utils.HttpUtility.UrlDecode(attributes["url"].ToString()));
										entry.Sizes.Add(Size.Small, url, int.Parse(attributes["width"].ToString()), int.Parse(attributes["height"].ToString()));
										break;
									}
							}
						}
						// The full image comes from the media content element and is always added
						// as Original.
						SortedList attributes2 = picasaEntry.Media.Content.Attributes;
						string largeUrl = Utils.HttpUtility.UrlDecode(Utils.HttpUtility.UrlDecode(attributes2["url"].ToString()));
						entry.Sizes.Add(Size.Original, largeUrl, int.Parse(attributes2["width"].ToString()), int.Parse(attributes2["height"].ToString()));
						entry.PreviewSize = Size.Small;
						result.Add(entry);
					}
				}
			}

			// Result
			totalResultsCount = (feed != null) ? feed.TotalResults : 0;
			return result;
		}
	}
}
