/*
 * A text box that shows a gray "Search..." placeholder while empty and raises Search, Lightbox,
 * AdvancedSearch and Browse events from the Return key and its buttons. The m_isWatermark flag
 * ties Text and Query together: while it is set, Query reads null, so the placeholder never
 * reaches a search. The glow effects and tooltip TextBlocks are captured in their Initialized
 * handlers, and the IsLightboxOpen and IsSearchOptionsOpen setters store a flag those handlers
 * read. This lets the open state be set before or after the buttons exist. The mouse flags defer
 * select-all on click focus until mouse-up, and Dispose releases the glow effects.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Galvitix.Core.Providers;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Controls {
	/// <summary>
	/// Interaction logic for SearchTextBox.xaml
	/// </summary>
	internal partial class SearchTextBox : TextBox, IProviderSearchInputControl, IDisposable {
		#region Events
		/// <summary>
		/// Receives Query, which is null while the placeholder shows; raised by Return and by the
		/// search button.
		/// </summary>
		public event Action<string> Search;
		public event Action Lightbox;
		public event Action AdvancedSearch;
		public event Action Browse;
		#endregion

		private const string WATERMARK = "Search...";

		private bool m_isMouseDown;
		private bool m_isFocusing;
		/// <summary>
		/// Starts true and the constructor sets IsWatermark again, so Text and the gray brush match
		/// the flag from the start.
		/// </summary>
		private bool m_isWatermark = true;
		private bool m_isLightboxOpen;
		private bool m_isSearchOptionsOpen;

		private TextBlock txtLightboxToolTip;
		private TextBlock txtSearchOptionsToolTip;

		#region Glow effects
		private StickyBitmapEffect m_searchButtonGlowEffect;
		private StickyBitmapEffect m_browseButtonGlowEffect;
		private StickyBitmapEffect m_lightboxButtonGlowEffect;
		private StickyBitmapEffect m_searchOptionsButtonGlowEffect;
		#endregion

		public SearchTextBox() {
			InitializeComponent();
			this.IsWatermark = true;
		}

		#region IProviderSearchInputControl Members
		public string Query {
			get {
				// Null rather than the placeholder text, so a search with an untouched box passes
				// null to subscribers.
				return !this.m_isWatermark ? this.Text : null;
			}
			set {
				// Example: Query = "   " shows "Search..." and reads back null; Query = "cats"
				// clears the watermark first, then sets Text to "cats" in black.
				if (StringUtil.IsWhitespaceOrNullOrBlank(value)) {
					this.IsWatermark = true;
				} else {
					this.IsWatermark = false;
					this.Text = value;
				}
			}
		}

		/// <summary>
		/// Returns / sets whether the search options are opened or not
		/// </summary>
		public bool IsSearchOptionsOpen {
			set {
				this.m_isSearchOptionsOpen = value;

				// Null until txtSearchOptionsToolTip_Initialized runs; that handler reads the
				// stored flag, so either order ends with the right text.
				if (this.txtSearchOptionsToolTip != null) {
					this.txtSearchOptionsToolTip.Text = this.m_isSearchOptionsOpen ? "Hide Search Options" : "Show Search Options";
				}

				// Null until btnAdvancedSearch_Initialized runs, which applies the stored flag
				// itself.
				if (this.m_searchOptionsButtonGlowEffect != null) {
					this.m_searchOptionsButtonGlowEffect.IsEnabled = value;
				}
			}
		}

		/// <summary>
		/// Returns / sets whether the lightbox is visible or not
		/// </summary>
		public bool IsLightboxOpen {
			set {
				this.m_isLightboxOpen = value;

				if (this.txtLightboxToolTip != null) {
					this.txtLightboxToolTip.Text = this.m_isLightboxOpen ? "Hide Lightbox" : "Show Lightbox";
				}

				if (this.m_lightboxButtonGlowEffect != null) {
					this.m_lightboxButtonGlowEffect.IsEnabled = value;
				}
			}
		}

		private bool IsWatermark {
			get {
				return this.m_isWatermark;
			}
			set {
				if (value) {
					// Setting true replaces whatever was typed; setting false always empties Text.
					this.Text = WATERMARK;
					this.Foreground = System.Windows.Media.Brushes.Gray;
				} else {
					this.Text = string.Empty;
					this.Foreground = System.Windows.Media.Brushes.Black;
				}

				this.m_isWatermark = value;
			}
		}

		/// <summary>
		/// Shows the watermark if the textbox is blank
		/// </summary>
		private void SetWatermarkIfNecessary() {
			if (StringUtil.IsNullOrBlank(this.Text)) {
				this.IsWatermark = true;
			}
		}
		#endregion

		#region Event handling
		private void TextBox_KeyDown(object sender, KeyEventArgs e) {
			// Any key other than Return is ignored here.
			if (e.Key != Key.Return) {
				return;
			}

			if (this.Search != null) {
				this.Search(this.Query);
			}
		}


		private void TextBox_GotFocus(object sender, RoutedEventArgs e) {
			// Handle watermark
			// If textbox text is WATERMARK set the Foreground to black, empty Text
			if (this.IsWatermark) {
				// Clears the placeholder on focus so typing starts in an empty black box.
				this.IsWatermark = false;
			}
		}

		private void TextBox_LostFocus(object sender, RoutedEventArgs e) {
			// Handle watermark
			// If textbox text is empty set Foreground to gray, Text to WATERMARK
			this.SetWatermarkIfNecessary();
		}

		private void btnSearch_Click(object sender, RoutedEventArgs e) {
			if (this.Search != null) {
				this.Search(this.Query);
			}

			// Restores the placeholder if the box was left blank.
			this.SetWatermarkIfNecessary();
		}

		private void btnLightbox_Click(object sender, RoutedEventArgs e) {
			if (this.Lightbox != null) {
				this.Lightbox();
			}

			this.SetWatermarkIfNecessary();
		}

		private void btnAdvancedSearch_Click(object sender, RoutedEventArgs e) {
			if (this.AdvancedSearch != null) {
				this.AdvancedSearch();
			}

			this.SetWatermarkIfNecessary();
		}

		private void btnBrowse_Click(object sender, RoutedEventArgs e) {
			if (this.Browse != null) {
				this.Browse();
			}

			this.SetWatermarkIfNecessary();
		}
		#endregion

		#region Glow effect event handling
		private void btnSearch_Initialized(object sender, EventArgs e) {
			// The Initialized handlers are the only place the effect fields are assigned.
			this.m_searchButtonGlowEffect = new StickyBitmapEffect(sender as Button, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = System.Windows.Media.Colors.DodgerBlue });
		}

		private void btnBrowse_Initialized(object sender, EventArgs e) {
			this.m_browseButtonGlowEffect = new StickyBitmapEffect(sender as Button, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = System.Windows.Media.Colors.Orange });
		}

		private void btnLightbox_Initialized(object sender, EventArgs e) {
			this.m_lightboxButtonGlowEffect = new StickyBitmapEffect(sender as Button, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = System.Windows.Media.Colors.Orange });
			// Applies an open state that may have been set before this button existed.
			this.m_lightboxButtonGlowEffect.IsEnabled = this.m_isLightboxOpen;
		}

		private void btnAdvancedSearch_Initialized(object sender, EventArgs e) {
			this.m_searchOptionsButtonGlowEffect = new StickyBitmapEffect(sender as Button, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = System.Windows.Media.Colors.SteelBlue });
			this.m_searchOptionsButtonGlowEffect.IsEnabled = this.m_isSearchOptionsOpen;
		}
		#endregion

		#region Tooltip event handling
		private void txtLightboxToolTip_Initialized(object sender, EventArgs e) {
			this.txtLightboxToolTip = sender as TextBlock;
			// Syncs the tooltip with a state possibly set before it was created.
			this.txtLightboxToolTip.Text = this.m_isLightboxOpen ? "Hide Lightbox" : "Show Lightbox";
		}

		private void txtSearchOptionsToolTip_Initialized(object sender, EventArgs e) {
			this.txtSearchOptionsToolTip = sender as TextBlock;
			this.txtSearchOptionsToolTip.Text = this.m_isSearchOptionsOpen ? "Hide Search Options" : "Show Search Options";
		}
		#endregion

		#region Overrides
		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e) {
			base.OnGotKeyboardFocus(e);

			// If focussing because the mouse is down, set focus flag
			if (this.m_isMouseDown) {
				// Selection waits for OnMouseUp when focus comes from a mouse press.
				this.m_isFocusing = true;
				return;
			}

			// Otherwise, select the text
			this.SelectAll();
		}

		protected override void OnMouseDown(MouseButtonEventArgs e) {
			// Set before the base call so any focus change it triggers sees the press.
			this.m_isMouseDown = true;
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseButtonEventArgs e) {
			base.OnMouseUp(e);

			// If focussing, select all of the text and release the focussing flag
			if (this.m_isFocusing) {
				// Runs after the base mouse-up handling, so the whole text stays selected.
				this.SelectAll();
				this.m_isFocusing = false;
			}

			this.m_isMouseDown = false;
		}
		#endregion

		#region Dispose
		public void Dispose() {
			// Each field stays null if its button's Initialized never ran, hence the checks.
			if (this.m_searchButtonGlowEffect != null) this.m_searchButtonGlowEffect.Dispose();
			if (this.m_browseButtonGlowEffect != null) this.m_browseButtonGlowEffect.Dispose();
			if (this.m_lightboxButtonGlowEffect != null) this.m_lightboxButtonGlowEffect.Dispose();
			if (this.m_searchOptionsButtonGlowEffect != null) this.m_searchOptionsButtonGlowEffect.Dispose();
		}
		#endregion
	}
}
