using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.Crestock.Impl
{
    /// <summary>
    /// The options of a search on the Crestock site; ToString gives the query string.
    /// </summary>
    internal class CrestockApiSearchOptions
    {
        public string Keywords { get; set; }
        public CrestockModel Model { get; set; }
        public CrestockSortBy SortBy { get; set; }
        public CrestockImageSize ImageSize { get; set; }
        public CrestockImageType ImageType { get; set; }
        public CrestockOrientation Orientation { get; set; }

        /// <summary>
        /// The page of results, counted from 1
        /// </summary>
        public int Page { get; set; }

        public int PerPage { get; set; }

        public override string ToString()
        {
            return string.Format("keywords={0}&model={1}&sortby={2}&size={3}&type={4}&orientation={5}&page={6}&perpage={7}",
                HttpUtility.UrlEncode(Keywords ?? string.Empty),
                EnumUtil.EnumToLowerString(Model),
                EnumUtil.EnumToLowerString(SortBy),
                EnumUtil.EnumToLowerString(ImageSize),
                EnumUtil.EnumToLowerString(ImageType),
                EnumUtil.EnumToLowerString(Orientation),
                Page,
                PerPage);
        }
    }
}
