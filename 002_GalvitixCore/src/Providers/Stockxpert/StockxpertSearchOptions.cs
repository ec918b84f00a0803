/*
 * Holds Stockxpert settings for type, order and sort key on top of the shared provider options,
 * with defaults of photos sorted by score, descending. It converts them to the internal API
 * options, reports whether they still match the defaults, and clones itself.
 */
#region Using Directives

#region .NET
using System;
using Galvitix.Core.Logging;
using Galvitix.Core.Providers.Stockxpert.Impl;
#endregion

#region External Libraries
#endregion

#region Internal
#endregion

#endregion

namespace Galvitix.Core.Providers.Stockxpert
{
	public class StockxpertSearchOptions : ProviderSearchOptions
	{
		public StockxpertType Type { get; set; }
		public StockxpertOrder Order { get; set; }
		public StockxpertSortBy SortBy { get; set; }

		public StockxpertSearchOptions()
		{
			Type = StockxpertType.Photos;
			Order = StockxpertOrder.Desc;
			SortBy = StockxpertSortBy.Score;
		}

		internal StockxpertApiSearchOptions ToStockxpertApiSearchOptions()
		{
			// The enum casts go by underlying value, so each public enum must keep the same
			// numeric values as its Impl counterpart. Count and StartIndex are not copied here.
			StockxpertApiSearchOptions searchOptions = new StockxpertApiSearchOptions
			{
				Query = Query,
				Type = (Impl.StockxpertType)Type,
				Order = (Impl.StockxpertOrder)Order,
				SortBy = (Impl.StockxpertSortBy)SortBy
			};

			return searchOptions;
		}

		public override bool IsDefaultOptions
		{
			get
			{
				// Only the three Stockxpert settings are compared, so a different Query or Count
				// still counts as default.
				return
					Type == StockxpertType.Photos &&
					Order == StockxpertOrder.Desc &&
					SortBy == StockxpertSortBy.Score;
			}
		}

		public override ProviderSearchOptions Clone()
		{
			StockxpertSearchOptions stockxpertSearchOptions = new StockxpertSearchOptions
			{
				Query = Query,
				Count = Count,
				StartIndex = StartIndex,
				Type = Type,
				Order = Order,
				SortBy = SortBy
			};
			return stockxpertSearchOptions;
		}
	}
}
