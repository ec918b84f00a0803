/*
 * Maps DeviantArt search options to and from this panel's controls. The category combo box is
 * filled from DeviantArtProvider.Categories. Reading SearchOptions builds a new
 * DeviantArtSearchOptions from the sort radio buttons, the adult-filter check box and the selected
 * category. Assigning it pushes the values back through the private SortBy and Rating properties.
 */
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.DeviantArt;

namespace Galvitix.Core.Client.Controls.SearchOptions
{
	internal partial class DeviantArtSearchOptionsControl : ProviderSearchOptionsControl
	{
		#region CONSTRUCTOR

		public DeviantArtSearchOptionsControl()
			: base()
		{
			this.InitializeComponent();

			// This must follow InitializeComponent, which creates cboCategories. The combo then
			// holds the provider's category objects, so SelectedItem is either such an object or
			// null.
			this.cboCategories.ItemsSource = DeviantArtProvider.Categories;
		}

		#endregion
		#region OVERRIDDEN PROPERTIES
		/// <summary>
		/// Each get returns a new object, so edits to it reach the controls only when it is
		/// assigned back.
		/// </summary>
		public override ProviderSearchOptions SearchOptions
		{
			get
			{
				DeviantArtSearchOptions p_searchOptions = new DeviantArtSearchOptions();
				
				// SortBy
				p_searchOptions.SortBy = this.SortBy;

				// Rating
				p_searchOptions.Rating = this.Rating;

				// Category
				if (this.cboCategories.SelectedItem != null
					&& this.cboCategories.SelectedItem is DeviantArtCategory)
				{
					// With no selection, Category keeps the default of the new options object.
					p_searchOptions.Category = (DeviantArtCategory)this.cboCategories.SelectedItem;
				}

				return p_searchOptions;
			}
			set
			{
				DeviantArtSearchOptions p_searchOptions;

				// Retrieve search options
				if (value != null && value is DeviantArtSearchOptions)
					p_searchOptions = (DeviantArtSearchOptions)value;
				else
					p_searchOptions = new DeviantArtSearchOptions();

				// SortBy
				this.SortBy = p_searchOptions.SortBy;

				// Rating
				this.Rating = p_searchOptions.Rating;

				// Category
				this.cboCategories.SelectedItem = p_searchOptions.Category;
			}
		}

		#endregion
		#region PRIVATE PROPERTIES

		private DeviantArtRating Rating
		{
			get
			{
				// A checked adult filter means non-adult results only; unchecked gives Adult.
				if (this.chkAdultFilter.IsChecked.Value == true)
					return DeviantArtRating.NonAdult;

				return DeviantArtRating.Adult;
			}
			set
			{
				this.chkAdultFilter.IsChecked = (value == DeviantArtRating.NonAdult);
			}
		}
		private DeviantArtSortBy SortBy
		{
			get
			{
				if (this.rdbPopular.IsChecked == true)
					return DeviantArtSortBy.Popular;
				else if (this.rdbNewest.IsChecked == true)
					return DeviantArtSortBy.Newest;

				return DeviantArtSortBy.Popular;
			}
			set
			{
				// Both buttons are cleared first, so a value other than Popular or Newest leaves
				// neither button checked.
				this.rdbPopular.IsChecked = false;
				this.rdbNewest.IsChecked = false;

				switch (value)
				{
					case DeviantArtSortBy.Popular:
						this.rdbPopular.IsChecked = true;
						break;

					case DeviantArtSortBy.Newest:
						this.rdbNewest.IsChecked = true;
						break;
				}
			}
		}

		#endregion
	}
}
