/*
 * Holds the settings for one Dreamstime search and turns them into a request URL. Callers set the
 * properties, then call ToString. ToString fills the fixed query template and appends the
 * ordering, search-mode and exclusion parameters only when they differ from the defaults.
 */
using System;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.Dreamstime.Impl
{
    internal class DreamstimeApiSearchOptions
    {
        #region Public Instance Properties

        /// <summary>
        /// Placeholders 0 to 4 take user name, password, query, page and items per page. The three
        /// strings are escaped first; the two numbers are inserted as they are.
        /// </summary>
        private const string REQUEST_URI_FORMAT = @"https://www.dreamstime.com/api2008.xml?username={0}&password={1}&type=get&request=search&srh_field={2}&pg={3}&ipp={4}";
        private const string EXCLUDE_QUERY_FORMAT = @"s_exc={0}";
        private const string ORDER_BY_DOWNLOAD = @"orderby=downloads";
        private const string SEARCH_MODE_ANY = @"s_sm=any";

        public int Page { get; set; }
        public string Query { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int ItemsPerPage { get; set; }
        public string ExcludeQuery { get; set; }
        public DreamstimeOrderBy OrderBy { get; set; }
        public DreamstimeSearchMode SearchMode { get; set; }

        #endregion Public Instance Properties

        #region Constructors

        /// <summary>
        /// Defaults ask for page 1 with 40 items, default ordering and all-terms mode, so ToString
        /// adds no ordering or mode parameter unless a caller changes them.
        /// </summary>
        public DreamstimeApiSearchOptions()
        {
            Page         = 1;
            ItemsPerPage = 40;
            OrderBy      = DreamstimeOrderBy.Default;
            SearchMode   = DreamstimeSearchMode.All;
        }
            

        #endregion Constructors

        #region Overrides

        public override string ToString()
        {
            // OrderBy result
            string orderBy = string.Empty;

            if (OrderBy == DreamstimeOrderBy.Downloads)
            {
                orderBy = "&" + ORDER_BY_DOWNLOAD;
            }

            // Search mode result
            string searchMode = string.Empty;

            if (SearchMode == DreamstimeSearchMode.Any)
            {
                searchMode = "&" + SEARCH_MODE_ANY;
            }

            // Construct url request
            string url = string.Format(REQUEST_URI_FORMAT, 
                                       EncodeParameter(UserName),
                                       EncodeParameter(Password),
                                       EncodeParameter(Query),
                                       Page,
                                       ItemsPerPage);

            // Each optional part carries its own leading ampersand, so with both defaults this
            // appends nothing.
            url += orderBy + searchMode;

            // Exclude query
            if (!StringUtil.IsWhitespaceOrNullOrBlank(ExcludeQuery))
            {
                url += string.Format("&" + EXCLUDE_QUERY_FORMAT, EncodeParameter(ExcludeQuery));
            }

            return url;
        }

        private static string EncodeParameter(string value)
        {
            // Null becomes an empty value instead of throwing. Other text is percent-encoded, so
            // "a b&c" becomes "a%20b%26c".
            return value == null ? string.Empty : Uri.EscapeDataString(value);
        }

        #endregion Overrides
    }
}
