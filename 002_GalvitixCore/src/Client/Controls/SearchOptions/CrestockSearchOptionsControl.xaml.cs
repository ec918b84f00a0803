/*
 * Maps Crestock search options onto five radio-button groups and back. Reading SearchOptions
 * snapshots the current checks into a new CrestockSearchOptions, while writing it pushes each
 * field into its group through the private properties. Every private property follows one pattern.
 * The getter tests its buttons in a fixed order, returns the value of the first checked one and
 * falls back to a default when none is checked. The setter clears the whole group, then checks the
 * one matching button.
 */
using System.Windows.Controls;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Crestock;

namespace Galvitix.Core.Client.Controls.SearchOptions
{
	/// <summary>
	/// Interaction logic for CrestockSearchOptionsControl.xaml
	/// </summary>
    internal partial class CrestockSearchOptionsControl : ProviderSearchOptionsControl
	{
		public CrestockSearchOptionsControl()
		{
			InitializeComponent();
		}

		#region Public methods

        /// <summary>
        /// Each read builds a fresh object, so editing the returned options does not change the
        /// controls; assign it back to apply changes.
        /// </summary>
        public override ProviderSearchOptions SearchOptions
        {
            get
            {
                return new CrestockSearchOptions
                    {
                        SortBy = SortBy,
                        ImageType = ImageType,
                        Orientation = Orientation,
                        ImageSize = ImageSize,
                        Model = Model
                    };
            }
            set
            {
                // A null value or options belonging to another provider resets every group to
                // whatever a new CrestockSearchOptions holds.
                CrestockSearchOptions options = (value != null && value is CrestockSearchOptions) ? (CrestockSearchOptions) value : new CrestockSearchOptions();
                SortBy = options.SortBy;
                ImageType = options.ImageType;
                Orientation = options.Orientation;
                ImageSize = options.ImageSize;
                Model = options.Model;
            }
        }

	    #endregion

		#region Private methods

        /// <summary>
        /// rdbWith checked yields CrestockModel.Model, rdbIsolated yields Isolated, and nothing
        /// checked yields Any.
        /// </summary>
        private CrestockModel Model
        {
            get
            {
                // IsChecked is a nullable bool, so comparing with true treats the indeterminate
                // null state as unchecked.
                if (rdbAnyModel.IsChecked == true)
                    return CrestockModel.Any;

                if (rdbWith.IsChecked == true)
                    return CrestockModel.Model;

                if (rdbIsolated.IsChecked == true)
                    return CrestockModel.Isolated;

                // Reached when no button in the group is checked, such as after the setter
                // received a value its switch does not list.
                return CrestockModel.Any;
            }

            set
            {
                // Clearing all three first means a listed value leaves exactly one button checked
                // and an unlisted one leaves none, which the getter then reads back as Any.
                rdbAnyModel.IsChecked = false;
                rdbWith.IsChecked = false;
                rdbIsolated.IsChecked = false;

                switch (value)
                {
                    case CrestockModel.Any:
                        rdbAnyModel.IsChecked = true;
                        break;
                    case CrestockModel.Model:
                        rdbWith.IsChecked = true;
                        break;
                    case CrestockModel.Isolated:
                        rdbIsolated.IsChecked = true;
                        break;
                }
            }
        }


        /// <summary>
        /// Three-button group; rdbMedium checked yields Medium, while rdbAnySize or no check at all
        /// yields Any.
        /// </summary>
        private CrestockImageSize ImageSize
        {
            get
            {
                if (rdbAnySize.IsChecked == true)
                    return CrestockImageSize.Any;

                if (rdbMedium.IsChecked == true)
                    return CrestockImageSize.Medium;

                if (rdbExtraLarge.IsChecked == true)
                    return CrestockImageSize.ExtraLarge;

                return CrestockImageSize.Any;
            }

            set
            {
                // Same clear-then-check rule as Model: a value outside the three listed cases
                // leaves the group empty.
                rdbAnySize.IsChecked = false;
                rdbMedium.IsChecked = false;
                rdbExtraLarge.IsChecked = false;

                switch (value)
                {
                    case CrestockImageSize.Any:
                        rdbAnySize.IsChecked = true;
                        break;
                    case CrestockImageSize.Medium:
                        rdbMedium.IsChecked = true;
                        break;
                    case CrestockImageSize.ExtraLarge:
                        rdbExtraLarge.IsChecked = true;
                        break;
                }
            }
        }


        /// <summary>
        /// Five-button group whose rdbAll button stands for CrestockOrientation.Any; if more than
        /// one button were checked, the earlier test in the getter wins, so Horizontal beats
        /// Panoramic.
        /// </summary>
        private CrestockOrientation Orientation
        {
            get
            {
                if (rdbHorizontal.IsChecked == true)
                    return CrestockOrientation.Horizontal;

                if (rdbVertical.IsChecked == true)
                    return CrestockOrientation.Vertical;

                if (rdbSquare.IsChecked == true)
                    return CrestockOrientation.Square;

                if (rdbAll.IsChecked == true)
                    return CrestockOrientation.Any;

                if (rdbPanoramic.IsChecked == true)
                    return CrestockOrientation.Panoramic;

                // Default when none of the five buttons is checked.
                return CrestockOrientation.Any;
            }

            set
            {
                // All five are cleared before the switch so a stale selection cannot survive a new
                // value.
                rdbHorizontal.IsChecked = false;
                rdbVertical.IsChecked = false;
                rdbSquare.IsChecked = false;
                rdbAll.IsChecked = false;
                rdbPanoramic.IsChecked = false;

                switch (value)
                {
                    case CrestockOrientation.Horizontal:
                        rdbHorizontal.IsChecked = true;
                        break;
                    case CrestockOrientation.Vertical:
                        rdbVertical.IsChecked = true;
                        break;
                    case CrestockOrientation.Square:
                        rdbSquare.IsChecked = true;
                        break;
                    case CrestockOrientation.Any:
                        rdbAll.IsChecked = true;
                        break;
                    case CrestockOrientation.Panoramic:
                        rdbPanoramic.IsChecked = true;
                        break;
                }
            }
        }


        /// <summary>
        /// Four-button group; rdbPhotos maps to Photographs and rdbVectorIllustrations to Vector,
        /// the others to their like-named values.
        /// </summary>
        private CrestockImageType ImageType
        {
            get
            {
                if (rdbAnyContent.IsChecked == true)
                    return CrestockImageType.Any;

                if (rdbPhotos.IsChecked == true)
                    return CrestockImageType.Photographs;

                if (rdbIllustrations.IsChecked == true)
                    return CrestockImageType.Illustrations;

                if (rdbVectorIllustrations.IsChecked == true)
                    return CrestockImageType.Vector;

                return CrestockImageType.Any;
            }

            set
            {
                // Cleared first for the same reason as the other groups; unlisted values leave
                // nothing checked and read back as Any.
                rdbAnyContent.IsChecked = false;
                rdbPhotos.IsChecked = false;
                rdbIllustrations.IsChecked = false;
                rdbVectorIllustrations.IsChecked = false;

                switch (value)
                {
                    case CrestockImageType.Any:
                        rdbAnyContent.IsChecked = true;
                        break;
                    case CrestockImageType.Photographs:
                        rdbPhotos.IsChecked = true;
                        break;
                    case CrestockImageType.Illustrations:
                        rdbIllustrations.IsChecked = true;
                        break;
                    case CrestockImageType.Vector:
                        rdbVectorIllustrations.IsChecked = true;
                        break;
                }
            }
        }


        /// <summary>
        /// The button names differ from the enum values: rdbRelevance maps to Rating,
        /// rdbCreationDate to ID_DESC, rdbDownloads to Downloads_DESC and rdbPopularity to
        /// Views_DESC. The setter uses the same pairs in reverse, so a round trip keeps the choice.
        /// </summary>
        private CrestockSortBy SortBy
        {
            get
            {
                if (rdbRelevance.IsChecked == true)
                    return CrestockSortBy.Rating;

                if (rdbCreationDate.IsChecked == true)
                    return CrestockSortBy.ID_DESC;

                if (rdbDownloads.IsChecked == true)
                    return CrestockSortBy.Downloads_DESC;

                if (rdbPopularity.IsChecked == true)
                    return CrestockSortBy.Views_DESC;

                // No checked button gives Rating, the same value the relevance button stands for.
                return CrestockSortBy.Rating;
            }

            set
            {
                // Clearing before the switch keeps at most one sort button checked after any
                // assignment.
                rdbRelevance.IsChecked = false;
                rdbCreationDate.IsChecked = false;
                rdbDownloads.IsChecked = false;
                rdbPopularity.IsChecked = false;
                switch (value)
                {
                    case CrestockSortBy.Rating:
                        rdbRelevance.IsChecked = true;
                        break;

                    case CrestockSortBy.ID_DESC:
                        rdbCreationDate.IsChecked = true;
                        break;

                    case CrestockSortBy.Downloads_DESC:
                        rdbDownloads.IsChecked = true;
                        break;

                    case CrestockSortBy.Views_DESC:
                        rdbPopularity.IsChecked = true;
                        break;
                }
            }
        }

		#endregion
    }
}
