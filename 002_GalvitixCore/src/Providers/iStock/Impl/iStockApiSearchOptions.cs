/*
 * Holds the request parameters for an iStock API search: keyword text, colour, contributor, an
 * adult-content switch and four enum filters.
 */
using System;

namespace Galvitix.Core.Providers.iStock.Impl
{
	internal class iStockApiSearchOptions
	{
		public string Keywords { get; set; }
		public string ColorHex { get; set; }
		public string ContributorName { get; set; }
		public bool FilterAdultContent { get; set; }

		public iStockType Type { get; set; }
		public iStockSize Size { get; set; }
		public iStockSortBy SortBy { get; set; }
		public iStockOrientation Orientation { get; set; }
	}
}
