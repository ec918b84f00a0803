/*
 * Holds Yahoo-specific image filters on top of the shared query, count and start index, and the
 * constructor sets every filter to its neutral value.
 */
using Galvitix.Core.Collections;
using System.Xml.Serialization;
using Galvitix.Core.Settings.App;

namespace Galvitix.Core.Providers.Yahoo
{
	public class YahooSearchOptions : ProviderSearchOptions
	{
		public string Site { get; set; }
		public bool IsAdultOk { get; set; }

		public YahooFormat Format { get; set; }

		public YahooSearchType SearchType { get; set; }
		public YahooColoration Coloration { get; set; }

		public YahooSearchOptions()
		{
			Site = string.Empty;
			IsAdultOk = false;
			Format = YahooFormat.Any;
			SearchType = YahooSearchType.All;
			Coloration = YahooColoration.Any;
		}

		/// <summary>
		/// Copies the three shared fields as well as the filters, so the clone can be changed
		/// without affecting the original.
		/// </summary>
		public override ProviderSearchOptions Clone()
		{
			return new YahooSearchOptions()
			{
				Count = Count,
				Query = Query,
				StartIndex = StartIndex,

				Site = Site,
				IsAdultOk = IsAdultOk,
				Format = Format,
				SearchType = SearchType,
				Coloration = Coloration,
			};
		}

		/// <summary>
		/// Returns true only when every filter still matches the constructor's values; the query
		/// and paging fields are not checked.
		/// </summary>
		public override bool IsDefaultOptions
		{
			get
			{
				return
					!IsAdultOk &&
					Site == string.Empty &&
					Format == YahooFormat.Any &&
					SearchType == YahooSearchType.All &&
					Coloration == YahooColoration.Any;
			}
		}
	}
}
