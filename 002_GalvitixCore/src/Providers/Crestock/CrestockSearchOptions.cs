/*
 * Holds the Crestock-specific filters alongside the shared query, count and start index, and
 * converts them into the API-layer options.
 */
using Galvitix.Core.Client;
using Galvitix.Core.Providers.Crestock.Impl;

namespace Galvitix.Core.Providers.Crestock
{
    public class CrestockSearchOptions : ProviderSearchOptions
    {
        public CrestockModel Model { get; set; }
        public CrestockSortBy SortBy { get; set; }
        public CrestockImageSize ImageSize { get; set; }
        public CrestockImageType ImageType { get; set; }
        public CrestockOrientation Orientation { get; set; }

        /// <summary>
        /// The defaults are Any for every filter and Rating for the sort, the same values
        /// IsDefaultOptions tests for.
        /// </summary>
        public CrestockSearchOptions()
            : base()
        {
            Model = CrestockModel.Any;
            SortBy = CrestockSortBy.Rating;
            ImageSize = CrestockImageSize.Any;
            ImageType = CrestockImageType.Any;
            Orientation = CrestockOrientation.Any;
        }

        public override bool IsDefaultOptions
        {
            get { return (Model == CrestockModel.Any && SortBy == CrestockSortBy.Rating && ImageSize == CrestockImageSize.Any && ImageType == CrestockImageType.Any && Orientation == CrestockOrientation.Any); }
        }

        /// <summary>
        /// Copies every field into a new instance, so the clone can be changed without touching
        /// this one.
        /// </summary>
        public override ProviderSearchOptions Clone()
        {
            return new CrestockSearchOptions
            {
                Query = Query,
                Count = Count,
                StartIndex = StartIndex,
                Model = Model,
                SortBy = SortBy,
                ImageSize = ImageSize,
                ImageType = ImageType,
                Orientation = Orientation
            };
        }

        /// <summary>
        /// The casts map each enum by its numeric value, so both enum sets must keep matching
        /// numbers. Query becomes Keywords, and Count and StartIndex aren't carried over.
        /// </summary>
        internal Impl.CrestockApiSearchOptions ToCrestockApiSearchOptions()
        {
            return new Impl.CrestockApiSearchOptions
            {
                Keywords = Query,
                Model = (Impl.CrestockModel)Model,
                SortBy = (Impl.CrestockSortBy)SortBy,
                ImageSize = (Impl.CrestockImageSize)ImageSize,
                ImageType = (Impl.CrestockImageType)ImageType,
                Orientation = (Impl.CrestockOrientation)Orientation
            };
        }
    }
}
