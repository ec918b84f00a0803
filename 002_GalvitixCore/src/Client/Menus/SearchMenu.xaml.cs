using System;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Menus
{
	/// <summary>
	/// Interaction logic for SearchMenu.xaml
	/// </summary>
	internal partial class SearchMenu
	{
		/// <summary>
		/// Occurs when the clear results option is selected.
		/// </summary>
		public event Action ClearResults;

		/// <summary>
		/// Occurs when the advanced search option is selected.
		/// </summary>
		public event Action AdvancedSearch;

		/// <summary>
		/// Initializes a new instance of the <see cref="SearchMenu"/> class.
		/// </summary>
		public SearchMenu()
		{
			InitializeComponent();
			// Replaces any style set in the XAML with the application-wide ContextMenu style, so
			// this lookup must run after InitializeComponent.
			Style = (Style)FindResource(typeof(ContextMenu));
		}

		/// <summary>
		/// Handlers check for null because raising an event with no subscribers would throw.
		/// </summary>
		private void ClearResults_Click(object sender, RoutedEventArgs e)
		{
			if (ClearResults != null)
				ClearResults();
		}

		/// <summary>
		/// Raises nothing when no listener is attached, so a click then does nothing.
		/// </summary>
		private void AdvancedSearch_Click(object sender, RoutedEventArgs e)
		{
			if (AdvancedSearch != null)
				AdvancedSearch();
		}
	}
}
