/*
 * Editable combo box used as the search input: it shows a gray placeholder while empty, lists
 * keyword history from a shared manager, and raises Search with the typed text on Enter or the
 * search button, or with a keyword picked from the open drop-down. The lightbox and advanced
 * search buttons only raise events; the owner reports their open state back through setters that
 * update tooltips and glow effects. Those elements may be initialized before or after the setters
 * run, so the open flags are cached and applied from both sides. Dispose detaches the handlers,
 * including the one on the static history event.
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

    internal partial class KeywordHistorySearchTextBox : ComboBox, IProviderSearchInputControl, IDisposable {

        public event Action<string> Search;
        public event Action Lightbox;
        public event Action AdvancedSearch;
        public event Action Browse;

        public KeywordHistorySearchTextBox() {
            InitializeComponent();
            IsWatermark = true;
            ItemsSource = Galvitix.Core.Search.KeywordHistoryManager.Keywords;
            // Subscribing to a static event keeps this control reachable from the manager until
            // Dispose removes the handler.
            Galvitix.Core.Search.KeywordHistoryManager.CollectionChanged += KeywordHistoryManager_CollectionChanged;
        }

        void KeywordHistoryManager_CollectionChanged(Galvitix.Core.Search.Keyword keyword) {
            // Selecting the changed keyword from code would otherwise raise SelectionChanged and
            // start a search; the flag makes that handler skip exactly one call.
            m_ignoreSelectedChanged = true;
            this.SelectedItem = keyword;            
        }

        private const string WATERMARK = "Search...";
        private bool m_isWatermark = true;

        public string Query {
            get {
                // While the placeholder is shown, Text holds the placeholder itself, so null is
                // returned instead of searching for it.
                if (!m_isWatermark)
                    return Text;
                return null;
            }
            set {
                // Blank input switches back to the placeholder rather than storing an empty query.
                if (StringUtil.IsWhitespaceOrNullOrBlank(value)) {
                    IsWatermark = true;
                }
                else {
                    IsWatermark = false;
                    Text = value;
                }
            }
        }

        private bool m_ignoreSelectedChanged;
        private bool m_isLightboxOpen;
        private bool m_isSearchOptionsOpen;
        private TextBlock txtLightboxToolTip;
        private TextBlock txtSearchOptionsToolTip;

        private StickyBitmapEffect m_searchButtonGlowEffect;
        private StickyBitmapEffect m_lightboxButtonGlowEffect;
        private StickyBitmapEffect m_searchOptionsButtonGlowEffect;

        public bool IsSearchOptionsOpen {
            set {
                // The flag is kept even when the tooltip or glow does not exist yet, so their
                // Initialized handlers can apply it later.
                m_isSearchOptionsOpen = value;

                if (txtSearchOptionsToolTip != null)
                    txtSearchOptionsToolTip.Text = m_isSearchOptionsOpen ? "Hide Search Options" : "Show Search Options";
                if (m_searchOptionsButtonGlowEffect != null)
                    m_searchOptionsButtonGlowEffect.IsEnabled = value;
            }
        }

        public bool IsLightboxOpen {
            set {
                m_isLightboxOpen = value;

                if (txtLightboxToolTip != null)
                    txtLightboxToolTip.Text = m_isLightboxOpen ? "Hide Lightbox" : "Show Lightbox";
                if (m_lightboxButtonGlowEffect != null)
                    m_lightboxButtonGlowEffect.IsEnabled = value;
            }
        }


        private bool IsWatermark {
            get { return m_isWatermark; }
            set {
                if (value) {
                    // The placeholder is real Text drawn in gray; turning it off clears Text so
                    // typing starts from empty.
                    Text = WATERMARK;
                    Foreground = Brushes.Gray;
                }
                else {
                    Text = string.Empty;
                    Foreground = Brushes.Black;
                }

                m_isWatermark = value;
            }
        }

        private void ThisComboBox_GotFocus(object sender, RoutedEventArgs e) {
            // Focus removes the placeholder, and leaving with blank text restores it, so a typed
            // query survives focus changes.
            if (IsWatermark) {
                IsWatermark = false;
            }
        }

        private void ThisComboBox_LostFocus(object sender, RoutedEventArgs e) {
            if (StringUtil.IsNullOrBlank(this.Text))
                IsWatermark = true;
        }

        private void ThisComboBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key != Key.Return)
                return;
            // Enter searches with Query, which is null while the placeholder is showing.
            if (Search != null)
                Search(Query);
        }

        private void ThisComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (m_ignoreSelectedChanged) {
                m_ignoreSelectedChanged = false;
                return;
            }

            // Searching only while the drop-down is open limits this to picks from the history
            // list, not selection changes made while it is closed.
            if (Search != null && SelectedItem != null && IsDropDownOpen && SelectedItem is Galvitix.Core.Search.Keyword) {
                if (Search != null)
                    Search(((Galvitix.Core.Search.Keyword)SelectedItem).Name);
            }
        }

        private void btnLightbox_Click(object sender, RoutedEventArgs e) {
            if (Lightbox != null)
                Lightbox();
        }

        private void btnAdvancedSearch_Click(object sender, RoutedEventArgs e) {
            if (AdvancedSearch != null)
                AdvancedSearch();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e) {
            if (Search != null)
                Search(Query);
        }

        private void ClearList_Click(object sender, RoutedEventArgs e) {
            // Clears the shared keyword history, the same collection every instance uses as its
            // item source.
            Galvitix.Core.Search.KeywordHistoryManager.Clear();
        }

        private void btnSearch_Initialized(object sender, EventArgs e) {
            // Each Initialized handler wraps its button in a glow effect held until Dispose; the
            // search glow is never toggled in this class.
            m_searchButtonGlowEffect = new StickyBitmapEffect(sender as Button, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = Colors.DodgerBlue });
        }

        private void btnLightbox_Initialized(object sender, EventArgs e) {
            m_lightboxButtonGlowEffect = new StickyBitmapEffect(sender as Button, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = Colors.Orange });
            // Applies a lightbox state that may have been set before the button existed.
            m_lightboxButtonGlowEffect.IsEnabled = m_isLightboxOpen;
        }

        private void btnAdvancedSearch_Initialized(object sender, EventArgs e) {
            m_searchOptionsButtonGlowEffect = new StickyBitmapEffect(sender as Button, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = Colors.SteelBlue });
            m_searchOptionsButtonGlowEffect.IsEnabled = m_isSearchOptionsOpen;
        }

        private void txtLightboxToolTip_Initialized(object sender, EventArgs e) {
            txtLightboxToolTip = sender as TextBlock;
            txtLightboxToolTip.Text = m_isLightboxOpen ? "Hide Lightbox" : "Show Lightbox";
        }

        private void txtSearchOptionsToolTip_Initialized(object sender, EventArgs e) {
            txtSearchOptionsToolTip = sender as TextBlock;
            txtSearchOptionsToolTip.Text = m_isSearchOptionsOpen ? "Hide Search Options" : "Show Search Options";
        }

        public void Dispose() {
            // Removing the static-event handler matters most, since the manager would otherwise
            // keep this control alive after it is discarded.
            KeyDown -= ThisComboBox_KeyDown;
            GotFocus -= ThisComboBox_GotFocus;
            LostFocus -= ThisComboBox_LostFocus;
            SelectionChanged -= ThisComboBox_SelectionChanged;            
            Galvitix.Core.Search.KeywordHistoryManager.CollectionChanged -= KeywordHistoryManager_CollectionChanged;

            // An effect is null if its button was never initialized.
            if (m_searchButtonGlowEffect != null) {
                m_searchButtonGlowEffect.Dispose();
            }
            if (m_lightboxButtonGlowEffect != null) {
                m_lightboxButtonGlowEffect.Dispose();
            }
            if (m_searchOptionsButtonGlowEffect != null) {
                m_searchOptionsButtonGlowEffect.Dispose();
            }
        }
    }
}
