/*
 * Provides a combo box over the favorite tags that doubles as a search input. Choosing a tag,
 * pressing Return or clicking the search button raises Search with the query text, while the other
 * buttons raise Lightbox and AdvancedSearch. The per-tag Delete and Rename actions ask for
 * confirmation in a modal message box before changing FavoritesManager. The open states of the
 * lightbox and search options are kept in fields, so tooltips and glow effects created later by
 * their Initialized handlers pick up the current state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Galvitix.Core.Favorites;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Client.Controls
{
	internal partial class FavoritesComboBox : ComboBox, IProviderSearchInputControl, IDisposable
	{
		/// <summary>
		/// These are remembered open states; the setters below may run before the tooltip and glow
		/// objects exist, and the Initialized handlers read these fields to catch up.
		/// </summary>
		bool m_isLightboxOpen;
		bool m_isSearchOptionsOpen;
		TextBlock txtLightboxToolTip;
		TextBlock txtSearchOptionsToolTip;

		/// <summary>
		/// Each glow effect is attached to its button when that button is initialized, stays null
		/// until then, and is released in Dispose.
		/// </summary>
		StickyBitmapEffect m_searchButtonGlowEffect;
		StickyBitmapEffect m_lightboxButtonGlowEffect;
		StickyBitmapEffect m_searchOptionsButtonGlowEffect;


		public event Action<string> Search;
		public event Action Lightbox;
		public event Action AdvancedSearch;
		public event Action Browse;


		public FavoritesComboBox()
		{
			InitializeComponent();

			ItemsSource = FavoritesManager.Tags;

			// Preselects the first tag; this happens before the SelectionChanged handler is
			// attached, so it does not raise Search.
			if (SelectedItem == null && Items.Count > 0)
			{
				SelectedIndex = 0;
			}

			SelectionChanged += ComboBox_SelectionChanged;
		}


		public string Query
		{
			get { return Text; }
			set { Text = value; }
		}


		/// <summary>
		/// This property is write-only; it updates the tooltip text and the glow on the search
		/// options button, and skips either one whose element has not been initialized yet.
		/// </summary>
		public bool IsSearchOptionsOpen
		{
			set
			{
				m_isSearchOptionsOpen = value;

				if (txtSearchOptionsToolTip != null)
				{
					txtSearchOptionsToolTip.Text = m_isSearchOptionsOpen ? "Hide Search Options" : "Show Search Options";
				}

				if (m_searchOptionsButtonGlowEffect != null)
				{
					m_searchOptionsButtonGlowEffect.IsEnabled = value;
				}
			}
		}


		/// <summary>
		/// Works like IsSearchOptionsOpen, but for the lightbox button's tooltip and glow.
		/// </summary>
		public bool IsLightboxOpen
		{
			set
			{
				m_isLightboxOpen = value;

				if (txtLightboxToolTip != null)
				{
					txtLightboxToolTip.Text = m_isLightboxOpen ? "Hide Lightbox" : "Show Lightbox";
				}

				if (m_lightboxButtonGlowEffect != null)
				{
					m_lightboxButtonGlowEffect.IsEnabled = value;
				}
			}
		}


		public void Dispose()
		{
			// Detaches the handlers and releases the glow effects; any effect not yet created is
			// skipped.
			KeyDown -= ComboBox_KeyDown;
			SelectionChanged -= ComboBox_SelectionChanged;

			if (m_searchButtonGlowEffect != null) m_searchButtonGlowEffect.Dispose();
			if (m_lightboxButtonGlowEffect != null) m_lightboxButtonGlowEffect.Dispose();
			if (m_searchOptionsButtonGlowEffect != null) m_searchOptionsButtonGlowEffect.Dispose();
		}


		private void ComboBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Only the Return key submits, and it passes the current editable text, which may
			// differ from the selected tag.
			if (e.Key != Key.Return) return;

			if (Search != null)
			{
				Search(Text);
			}
		}


		private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A cleared selection raises nothing; otherwise the selected tag's string form becomes
			// the query.
			if ((Search == null) || (SelectedItem == null)) return;

			Search(SelectedItem.ToString());
		}


		private void Delete_Click(object sender, RoutedEventArgs e)
		{
			// The clicked element's Tag carries the tag to act on; any other sender or a missing
			// tag makes this a no-op.
			var tag = sender is FrameworkElement ? (sender as FrameworkElement).Tag as Tag : null;
			if (tag == null) return;

			var messageBox = new MessageBox(new DeleteTagControl(tag.Name), "delete tag", MessageBoxButton.OkCancel, "Delete", "Cancel");

			// Other controls are masked only while the modal box is shown, and the box is disposed
			// before its result is used; only Ok deletes the tag.
			messageBox.MaskOtherControls();
			var result = messageBox.Show();
			messageBox.UnmaskOtherControls();

			messageBox.Dispose();

			if (result != MessageBoxResult.Ok) return;

			FavoritesManager.RemoveTag(tag);
		}


		private void Rename_Click(object sender, RoutedEventArgs e)
		{
			var tag = sender is FrameworkElement ? (sender as FrameworkElement).Tag as Tag : null;
			if (tag == null) return;

			var control = new RenameTagControl(tag.Name);

			var messageBox = new MessageBox(control, "rename tag", MessageBoxButton.OkCancel, "Rename", "Cancel");

			messageBox.MaskOtherControls();
			var result = messageBox.Show();
			messageBox.UnmaskOtherControls();

			messageBox.Dispose();

			if (result != MessageBoxResult.Ok) return;

			// Replaces the tag with a new Tag built from the name entered in the rename control,
			// which is read after the box has closed.
			FavoritesManager.RenameTag(tag, new Tag(control.NewName));
		}


		private void btnSearch_Click(object sender, RoutedEventArgs e)
		{
			if (Search != null)
			{
				Search(Text);
			}
		}


		private void btnLightbox_Click(object sender, RoutedEventArgs e)
		{
			if (Lightbox != null)
			{
				Lightbox();
			}
		}


		private void btnAdvancedSearch_Click(object sender, RoutedEventArgs e)
		{
			if (AdvancedSearch != null)
			{
				AdvancedSearch();
			}
		}


		private void btnSearch_Initialized(object sender, EventArgs e)
		{
			m_searchButtonGlowEffect = new StickyBitmapEffect(sender as Button, new OuterGlowBitmapEffect
			{
				GlowSize = 7,
				GlowColor = Colors.DodgerBlue
			});
		}


		private void btnLightbox_Initialized(object sender, EventArgs e)
		{
			m_lightboxButtonGlowEffect = new StickyBitmapEffect(sender as Button, new OuterGlowBitmapEffect
			{
				GlowSize = 7,
				GlowColor = Colors.Orange,
			});

			// Applies any lightbox state that was set before this button existed.
			m_lightboxButtonGlowEffect.IsEnabled = m_isLightboxOpen;
		}


		private void btnAdvancedSearch_Initialized(object sender, EventArgs e)
		{
			m_searchOptionsButtonGlowEffect = new StickyBitmapEffect(sender as Button, new OuterGlowBitmapEffect
			{
				GlowSize = 7,
				GlowColor = Colors.SteelBlue
			});

			// Applies any search-options state that was set before this button existed.
			m_searchOptionsButtonGlowEffect.IsEnabled = m_isSearchOptionsOpen;
		}


		private void txtLightboxToolTip_Initialized(object sender, EventArgs e)
		{
			txtLightboxToolTip = sender as TextBlock;
			// Sets the initial tooltip text from the stored state; later changes arrive through
			// IsLightboxOpen.
			txtLightboxToolTip.Text = m_isLightboxOpen ? "Hide Lightbox" : "Show Lightbox";
		}


		private void txtSearchOptionsToolTip_Initialized(object sender, EventArgs e)
		{
			txtSearchOptionsToolTip = sender as TextBlock;
			txtSearchOptionsToolTip.Text = m_isSearchOptionsOpen ? "Hide Search Options" : "Show Search Options";
		}
	}
}
