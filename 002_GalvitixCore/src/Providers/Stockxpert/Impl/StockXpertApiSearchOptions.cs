/*
 * Holds the settings of a photo search and turns them into the full request URL through ToString.
 * Each property fills one numbered slot of the format string, in this order: keywords, type,
 * sortby, order, page, per_page and ref.
 */
using System;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.Stockxpert.Impl
{
    internal class StockxpertApiSearchOptions
    {
        private const string REQUEST_URI_FORMAT = "http://www.stockxpert.com/api/?method=photos.search&" +
                                                  "keywords={0}&columns=userid,title,description,date,downloaded&" +
                                                  "type={1}&" +
                                                  "sortby={2}&" +
                                                  "order={3}&" +
                                                  "page={4}&" +
                                                  "per_page={5}&" +
                                                  "ref={6}";
                                                  

        public string Query { get; set; }

        public int Page { get; set; }

        public int PerPage { get; set; }

        public string ReferringUser { get; set; }

        public StockxpertType Type { get; set; }

        public StockxpertOrder Order { get; set; }

        public StockxpertSortBy SortBy { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StockxpertApiSearchOptions"/> class.
        /// </summary>
        public StockxpertApiSearchOptions()
        {
            // The defaults send the lowercased EnumUtil text of Any, Desc and Score. Page and
            // PerPage stay 0 until set.
            Type = StockxpertType.Any;
            Order = StockxpertOrder.Desc;
            SortBy = StockxpertSortBy.Score;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The query is escaped with Uri.EscapeDataString: null becomes an empty keyword, and
            // red car is sent as red%20car. The enums go in as lower-case EnumUtil text.
            return string.Format(REQUEST_URI_FORMAT, Uri.EscapeDataString(Query ?? string.Empty),
                EnumUtil.EnumToLowerString(Type),
                EnumUtil.EnumToLowerString(SortBy),
                EnumUtil.EnumToLowerString(Order),
                Page,
                PerPage,
                ReferringUser);
        }

    }

    
}
