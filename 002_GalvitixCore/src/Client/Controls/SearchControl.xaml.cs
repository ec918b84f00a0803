/*
 * A WPF search panel that links a host to several child parts: a picture list (lbPictures), a
 * messages control, a per-provider search input, and the results, suggestion and sponsor areas.
 * Clicks and child-control events are mostly passed on as this control's own events. The host
 * drives the panel back through the Show* methods, which switch which parts are visible. Several
 * Show* methods first pass themselves to GuiDispatcherUtil.InvokeMethod before touching any
 * element. ProviderType must be set before Query, IsSearchOptionsOpen or IsLightboxOpen are used,
 * because those read m_searchInputControl without a null check.
 */
namespace Galvitix.Core.Client.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Imaging;
    using Galvitix.Core.Pictures;
    using Galvitix.Core.Search;
    using Galvitix.Core.Settings.App;
    using Galvitix.Core.Providers;
    using Galvitix.Core.Providers.Google.Impl;
    using Galvitix.Core.Utils;
    using Galvitix.Core.Web;
    using Galvitix.Core.Web.WebService;
    using Galvitix.Core.Web.WebService.Logs;

    using Image = System.Windows.Controls.Image;

    internal partial class SearchControl : CustomControl
    {
        /// <summary>
        /// Outgoing events. Each handler below checks for null before raising one, so none of them
        /// needs a subscriber.
        /// </summary>
        public event Action Next;
        public event Action Invite;
        public event Action Browse;
        public event Action Previous;
        public event Action DidYouMean;
        public event Action ClearResultsRequired;
        public event Action CancelSearch;
        public event Action ShowAllResults;
        public event Action OpenProvidersMenu;
        public event Action ShowSearchOptions;
        public event Action PicturesCountInitialized;
        /// <summary>
        /// Carries the new count exactly as lbPictures reports it.
        /// </summary>
        public event Action<int> PicturesCountChanged;
        public event Action<IDataObject> DataDropped;
        public event Action<ProviderType> ChangeProvider;
        public event Action<string> Search;
        /// <summary>
        /// Carries the selected picture, its index and the previously selected item, unchanged from
        /// lbPictures.
        /// </summary>
        public event Action<Picture, int, object> PictureSelected;
        public event Action Lightbox;
        public event Action Back;
        public event Action Forward;
        public event Action History;

        /// <summary>
        /// Cached lightbox and search-options state. The ProviderType setter copies it into each
        /// newly created input control, so a provider change keeps the current open or closed
        /// state.
        /// </summary>
        private bool m_isLightboxOpen;
        private bool m_isSearchOptionsOpen;
        
        private readonly Style m_hyperlinkStyle;
        /// <summary>
        /// The current provider's input control. It is null until ProviderType is first set, and
        /// stays null if the factory returns none. Each provider change disposes it, and so does
        /// Dispose.
        /// </summary>
        private IProviderSearchInputControl m_searchInputControl;
        /// <summary>
        /// Glows shown while a menu is open. IsProvidersMenuOpen and IsSearchHistoryMenuOpen switch
        /// them on and off, and Dispose releases them.
        /// </summary>
        private readonly StickyBitmapEffect m_providersButtonGlowEffect;
        private readonly StickyBitmapEffect m_searchHistoryButtonGlowEffect;
        
        /// <summary>
        /// Relative image URIs. BackButtonEnabled and ForwardButtonEnabled pick between the normal
        /// and disabled pairs.
        /// </summary>
        private readonly BitmapImage m_backImage = new BitmapImage(new Uri(@"..\Resources\Images\SearchControl\Back.png", UriKind.Relative));
        private readonly BitmapImage m_backDisabledImage = new BitmapImage(new Uri(@"..\Resources\Images\SearchControl\BackDisabled.png", UriKind.Relative));
        private readonly BitmapImage m_forwardImage = new BitmapImage(new Uri(@"..\Resources\Images\SearchControl\Forward.png", UriKind.Relative));
        private readonly BitmapImage m_forwardDisabledImage = new BitmapImage(new Uri(@"..\Resources\Images\SearchControl\ForwardDisabled.png", UriKind.Relative));

        /// <summary>
        /// The last text-ad reply, stored even when it failed. TextAd_Click reads its url after
        /// SearchInputControl_Search has filled the sponsor area.
        /// </summary>
        private WebServiceTextAdResponse m_wsWebServiceTextAdResponse;
        /// <summary>
        /// The latest suggestion from SetQuerySuggestion. A null value makes ShowQuerySuggestions
        /// collapse both suggestion rows.
        /// </summary>
        private GoogleImagesQuerySuggestion m_suggestion;

        public SearchControl()
        {
            // Must run first, because the resource lookup and both glow effects use named XAML
            // elements.
            InitializeComponent();

            // Applied to every related-search hyperlink built in ShowQuerySuggestions.
            // FindResource throws if the key cannot be resolved.
            m_hyperlinkStyle = (Style)this.FindResource("Hyperlink");
            // The providers glow spans both the button and its drop-down part. The history glow
            // spans only the history button. Both use a glow size of 7.
            m_providersButtonGlowEffect = new StickyBitmapEffect(btnProviders, btnProvidersDropDown, new OuterGlowBitmapEffect
            {
                GlowSize = 7
            });
            m_searchHistoryButtonGlowEffect = new StickyBitmapEffect(btnHistory, new OuterGlowBitmapEffect
            {
                GlowSize = 7
            });

            // hook up some event handlers
            this.messagesControl.Invite += new Action(MessagesControl_Invite);
            // Most requests are re-raised under other names: AdvancedSearch becomes
            // ShowSearchOptions and ResetSearchOptions becomes ShowAllResults.
            // ShowWelcomeMessageOnStartup is handled here by writing the app setting.
            this.messagesControl.CancelSearch += new Action(MessagesControl_CancelSearch);
            this.messagesControl.ChangeProvider += new Action<ProviderType>(MessagesControl_ChangeProvider);
            this.messagesControl.AdvancedSearch += new Action(MessagesControl_AdvancedSearch);
            this.messagesControl.OpenProvidersMenu += new Action(MessagesControl_OpenProvidersMenu);
            this.messagesControl.ResetSearchOptions += new Action(MessagesControl_ResetSearchOptions);
            this.messagesControl.ShowWelcomeMessageOnStartup += new Action<bool>(MessagesControl_ShowWelcomeMessageOnStartup);
        }

        /// <summary>
        /// Passes -1 as the total, which the four-argument overload shows as "unknown".
        /// </summary>
        public void SetResultsText(int startIndex, int endIndex, string query)
        {
            SetResultsText(startIndex, endIndex, -1, query);
        }
        /// <summary>
        /// For example, (21, 40, 12345, "cats") shows "21", "40", "of about", "12,345" and "cats".
        /// The n0 format groups digits by the current culture. Any negative total shows "unknown".
        /// </summary>
        public void SetResultsText(int startIndex, int endIndex, int totalResults, string query)
        {
            txtStartIndex.Text = startIndex.ToString();
            txtEndIndex.Text = endIndex.ToString();
            txtOfAbout.Text = "of about";
            txtTotalResults.Text = totalResults >= 0 ?totalResults.ToString("n0"):"unknown";
            txtQuery.Text = query;
        }

        /// <summary>
        /// Releases both glows and, if present, the current input control before the base disposal.
        /// </summary>
        public override void Dispose()
        {
            m_providersButtonGlowEffect.Dispose();
            m_searchHistoryButtonGlowEffect.Dispose();
            if (m_searchInputControl != null) m_searchInputControl.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Write-only. Disabling the button also greys its label. The back and forward setters
        /// recompute it so that history stays enabled while either navigation button is enabled.
        /// </summary>
        private bool HistoryButtonEnabled
        {
            set
            {
                btnHistory.IsEnabled = value;
                txtHistory.Foreground = value ? Brushes.White : Brushes.Gray;
            }
        }

        #region Properties

        /// <summary>
        /// Read-through values taken straight from the picture list.
        /// </summary>
        public int PicturesCount{get{ return lbPictures.PicturesCount; }}
        public int PictureColumns{get{ return lbPictures.Columns; }}
        /// <summary>
        /// Write-only. It sets lbPictures.SelectedItem directly.
        /// </summary>
        public object SelectedPicture { set{ lbPictures.SelectedItem = value; } }
        public int SelectedPictureIndex { get{ return lbPictures.SelectedIndex; } }

        /// <summary>
        /// Write-only. The open state is tracked outside this control and only switches the glow.
        /// </summary>
        public bool IsProvidersMenuOpen
        {
            set
            {
                m_providersButtonGlowEffect.IsEnabled = value;
            }
        }
        public bool IsSearchHistoryMenuOpen
        {
            set
            {
                m_searchHistoryButtonGlowEffect.IsEnabled = value;
            }
        }
        public SearchOptions.SearchOptionsControl SearchOptionsControl{ get { return searchOptionsControl; } }
        public LightboxControl LightboxControl{ get { return lightboxControl; } }

        /// <summary>
        /// Delegates to the current input control. It throws a NullReferenceException if no
        /// provider input exists yet.
        /// </summary>
        public string Query
        {
            get
            {
                return m_searchInputControl.Query;
            }
            set
            {
                m_searchInputControl.Query = value;
            }
        }
        /// <summary>
        /// Swaps the input control for a new provider. The icon is updated, and the old control's
        /// four handlers are removed before it is disposed. The new control from ProvidersFactory
        /// gets the cached flags, then the handlers, and is placed in the searchInputControl host.
        /// Content is replaced only when the factory returns a control.
        /// </summary>
        public ProviderType ProviderType
        {
            set
            {
                imgProvider.Source = value.Icon;
                if (m_searchInputControl!=null)
                {
                    // Removing with a new delegate works because delegate equality compares target
                    // and method. Once detached, the disposed control can no longer call into this
                    // one.
                    m_searchInputControl.Search -= new Action<string>(SearchInputControl_Search);
                    m_searchInputControl.AdvancedSearch -= new Action(SearchInputControl_AdvancedSearch);
                    m_searchInputControl.Lightbox -= new Action(SearchInputControl_Lightbox);
                    m_searchInputControl.Browse -= new Action(SearchInputControl_Browse);
                    m_searchInputControl.Dispose();
                }
                m_searchInputControl = ProvidersFactory.GetProviderSearchInputControl(value);
                if (m_searchInputControl != null)
                {
                    m_searchInputControl.IsLightboxOpen = m_isLightboxOpen;
                    m_searchInputControl.IsSearchOptionsOpen = m_isSearchOptionsOpen;

                    m_searchInputControl.Search += new Action<string>(SearchInputControl_Search);
                    m_searchInputControl.AdvancedSearch += new Action(SearchInputControl_AdvancedSearch);
                    m_searchInputControl.Lightbox += new Action(SearchInputControl_Lightbox);
                    m_searchInputControl.Browse += new Action(SearchInputControl_Browse);
                    this.searchInputControl.Content = m_searchInputControl;
                }
            }
        }

        /// <summary>
        /// The flag is cached first so it survives later provider changes. It is then pushed to the
        /// current input control, which must not be null.
        /// </summary>
        public bool IsSearchOptionsOpen
        {
            set
            {
                m_isSearchOptionsOpen = value;
                m_searchInputControl.IsSearchOptionsOpen = value;
            }
        }

        /// <summary>
        /// Same pattern as IsSearchOptionsOpen: cache the value, then forward it to the current
        /// input control.
        /// </summary>
        public bool IsLightboxOpen
        {
            set
            {
                m_isLightboxOpen = value;
                m_searchInputControl.IsLightboxOpen = value;
            }
        }

        /// <summary>
        /// Swaps in the matching image, then recomputes history from both buttons after this
        /// change. For example, back false and forward false disables history and greys its label.
        /// </summary>
        public bool BackButtonEnabled
        {
            set
            {
                btnBack.IsEnabled = value;
                
                imgBack.Source = value ? m_backImage : m_backDisabledImage;
                this.HistoryButtonEnabled = btnBack.IsEnabled || btnForward.IsEnabled;
            }
        }
        public bool ForwardButtonEnabled
        {
            set
            {
                btnForward.IsEnabled = value;
                imgForward.Source = value ? m_forwardImage : m_forwardDisabledImage;
                this.HistoryButtonEnabled = btnBack.IsEnabled || btnForward.IsEnabled;
            }
        }
        #endregion

        #region Event Handlers

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (Previous != null)
                Previous();
        }

        /// <summary>
        /// Shows Previous at once, without waiting for results. ShowSearchResults and
        /// ShowSearchingMessage later set it again.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (Next != null)
                Next();

            this.btnPrevious.Visibility = Visibility.Visible;
        }

        private void btnProviders_Click(object sender, RoutedEventArgs e)
        {
            if (OpenProvidersMenu != null)
                OpenProvidersMenu();
        }

        private void lbPictures_PictureSelected(Picture picture, int index, object previousPicture)
        {
            if (PictureSelected != null)
                PictureSelected(picture, index, previousPicture);
        }

        private void lbPictures_PicturesCountInitialized()
        {
            if (PicturesCountInitialized != null)
                PicturesCountInitialized();
        }

        private void lbPictures_PicturesCountChanged(int count)
        {
            if (PicturesCountChanged != null)
                PicturesCountChanged(count);
        }

        /// <summary>
        /// Passes the raw dropped IDataObject on. No data format is checked here.
        /// </summary>
        private void SearchControl_Drop(object sender, DragEventArgs e)
        {
            if (DataDropped != null)
                DataDropped(e.Data);
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (Back != null)
                Back();
        }

        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            if (Forward != null)
                Forward();
        }

        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            if (History != null)
                History();
        }

        /// <summary>
        /// The link's Tag holds the query text set in ShowQuerySuggestions. Senders that are not
        /// hyperlinks are ignored. Unlike SearchInputControl_Search, this path raises Search
        /// without requesting a text ad.
        /// </summary>
        private void RelatedSearch_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            if (hyperlink == null) return;
            if (Search!=null)
                Search(hyperlink.Tag.ToString());
        }
        #endregion

        #region Message control event handlers
        private void MessagesControl_ChangeProvider(ProviderType providerType)
        {
            if (ChangeProvider != null)
                ChangeProvider(providerType);
        }
        private void MessagesControl_OpenProvidersMenu()
        {
            if (OpenProvidersMenu != null)
                OpenProvidersMenu();
        }
        /// <summary>
        /// Maps to ShowAllResults, the same event the Show All link raises.
        /// </summary>
        private void MessagesControl_ResetSearchOptions()
        {
            if (ShowAllResults != null)
                ShowAllResults();
        }
        private void MessagesControl_CancelSearch()
        {
            if (CancelSearch != null)
                CancelSearch();
        }
        private void MessagesControl_AdvancedSearch()
        {
            if (ShowSearchOptions != null)
                ShowSearchOptions();
        }
        /// <summary>
        /// Handled locally by writing the app setting. No event is raised.
        /// </summary>
        private void MessagesControl_ShowWelcomeMessageOnStartup(bool showOnStartup)
        {
            AppSettings.Search.ShowWelcomeMessageOnStartup = showOnStartup;
        }

        private void MessagesControl_Invite()
        {
            if (Invite != null)
                Invite();
        }
        #endregion

        #region Input control event handler
        /// <summary>
        /// Raises Search first. After its subscribers return, it requests a text ad for the same
        /// query inline in this handler. The reply is stored even when it failed, so TextAd_Click
        /// always sees the latest reply.
        /// </summary>
        private void SearchInputControl_Search(string query)
        {
            if (Search != null)
                Search(query);

            var webService = new GetTextAd();
            var results = webService.GetTextAdNow(query);
            m_wsWebServiceTextAdResponse = results;

            // A failed reply has no ad to show.
            if (!results.Success)
            {
                gridSponsor.Visibility = Visibility.Collapsed;
                return;
            }

            // On success, the title becomes the link text and desc1 becomes the tooltip text.
            gridSponsor.Visibility = Visibility.Visible;
            UrlTextAdText.Text = m_wsWebServiceTextAdResponse.title;
            txtUrlToolTip.Text = m_wsWebServiceTextAdResponse.desc1;
            // Called on the literal, so a null dir is safe and goes to the else branch. The match
            // is exact and case-sensitive: only "rtl" gives right-to-left, and any other value
            // gives left-to-right.
            if ("rtl".Equals(m_wsWebServiceTextAdResponse.dir))
            {
                UrlTextAdText.FlowDirection = FlowDirection.RightToLeft;
                txtUrlToolTip.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                UrlTextAdText.FlowDirection = FlowDirection.LeftToRight;
                txtUrlToolTip.FlowDirection = FlowDirection.LeftToRight;
            }
        }
        /// <summary>
        /// Forwarded unchanged from the input control.
        /// </summary>
        private void SearchInputControl_Browse()
        {
            if (Browse != null)
                Browse();
        }
        private void SearchInputControl_Lightbox()
        {
            if (Lightbox != null)
                Lightbox();
        }
        /// <summary>
        /// The input control, the messages control and the Customize link all lead to the same
        /// ShowSearchOptions event.
        /// </summary>
        private void SearchInputControl_AdvancedSearch()
        {
            if (ShowSearchOptions != null)
                ShowSearchOptions();
        }
        #endregion 

        #region Advanced search event handlers
        private void CustomizeAdvancedSearch_Click(object sender, RoutedEventArgs e)
        {
            if (ShowSearchOptions != null)
                ShowSearchOptions();
        }

        /// <summary>
        /// Hides both advanced-search notices before asking for all results.
        /// </summary>
        private void ShowAll_Click(object sender, RoutedEventArgs e)
        {
            txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
            txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;

            if (ShowAllResults != null)
                ShowAllResults();
        }
        #endregion

        #region Query suggestion event handlers

        /// <summary>
        /// Raises the event, then collapses the suggestion rows so they take no space.
        /// </summary>
        private void DidYouMean_Click(object sender, RoutedEventArgs e)
        {
            if (DidYouMean != null)
                DidYouMean();

            HideQuerySuggestions(true);
        }

        /// <summary>
        /// Only raises the request. The host decides whether to call ClearResults.
        /// </summary>
        private void ClearResults_Click(object sender, RoutedEventArgs e)
        {
            if (ClearResultsRequired != null)
                ClearResultsRequired();
        }

        /// <summary>
        /// Opens the url of the most recent reply stored by SearchInputControl_Search. It then
        /// records the open with a LogOpenUrl sent through ExecuteBulk.
        /// </summary>
        private void TextAd_Click(object sender, RoutedEventArgs e)
        {
            BrowserUtil.OpenUrl(m_wsWebServiceTextAdResponse.url);
            LogOpenUrl log = new LogOpenUrl(m_wsWebServiceTextAdResponse.url);
            log.ExecuteBulk();
        }

        /// <summary>
        /// Opens a fixed link and logs it the same way as the text ad.
        /// </summary>
        private void MsgPlus_Click(object sender, RoutedEventArgs e)
        {
            BrowserUtil.OpenUrl("http://www.messengertool.example/?ref=plus_image_client");
            LogOpenUrl log = new LogOpenUrl("http://www.messengertool.example/?ref=plus_image_client");
            log.ExecuteBulk();
        }

        /// <summary>
        /// Opens a fixed link and logs it the same way as the text ad.
        /// </summary>
        private void PlusGames_Click(object sender, RoutedEventArgs e)
        {
            BrowserUtil.OpenUrl("http://www.gamesportal.example/?ref=plus_image_client");
            LogOpenUrl log = new LogOpenUrl("http://www.gamesportal.example/?ref=plus_image_client");
            log.ExecuteBulk();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Sets the pictures of the search results to be displayed.
        /// </summary>
        /// <param name="searchResults">The search results containing the pictures to display.</param>
        /// <param name="isSearchOptionsVisible">A value indicating the search options is visible.</param>
        public void ShowSearchResults(SearchResults searchResults, bool isSearchOptionsVisible)
        {
            // This method hands itself and its arguments to InvokeMethod. When that returns true,
            // this call stops and the handed-over call does the work.
            if (GuiDispatcherUtil.InvokeMethod(new Action<SearchResults, bool>(ShowSearchResults), searchResults, isSearchOptionsVisible))
                return;

            if (searchResults.TotalResultsAvailable)
            {
                // SearchResults indices are zero-based but shown one-based. For example,
                // StartIndex 20 and EndIndex 39 display as "21" and "40".
                SetResultsText(searchResults.StartIndex + 1, searchResults.EndIndex + 1, searchResults.TotalResults, searchResults.SearchQueryForDisplay);
            }
            else
            {
                SetResultsText(searchResults.StartIndex + 1, searchResults.EndIndex + 1, searchResults.SearchQueryForDisplay);
            }

            // Hidden rather than Collapsed, so the buttons keep their space. Previous is hidden on
            // the first page, and Next is shown only when more results exist.
            btnPrevious.Visibility = (searchResults.StartIndex == 0) ? Visibility.Hidden : Visibility.Visible;
            btnNext.Visibility = (searchResults.MoreResultsAvailable) ? Visibility.Visible : Visibility.Hidden;

            gridResults.Visibility = Visibility.Visible;

            // For an advanced search, notice 2 appears when the options panel is visible and
            // notice 1 otherwise. A plain search collapses both.
            if (searchResults.IsAdvanced)
            {
                if (isSearchOptionsVisible)
                {
                    txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
                    txtAdvancedSearchNotice2.Visibility = Visibility.Visible;
                }
                else
                {
                    txtAdvancedSearchNotice1.Visibility = Visibility.Visible;
                    txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
                txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;
            }
            // Renders whatever SetQuerySuggestion stored earlier.
            ShowQuerySuggestions();

            lbPictures.Visibility = Visibility.Visible;
            // The list is made visible and then filled. The messages area is cleared last.
            lbPictures.Pictures = searchResults.Pictures;
            this.messagesControl.Clear();
        }

        /// <summary>
        /// Touches elements without the dispatcher check, so callers must already be on the UI
        /// thread.
        /// </summary>
        public void ShowWelcomeMessage()
        {
            lbPictures.Visibility = Visibility.Collapsed;
            lbPictures.Pictures = null;
            gridResults.Visibility = Visibility.Collapsed;
            txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
            txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;

            this.messagesControl.ShowWelcomeMessage();
        }

        /// <summary>
        /// If a searching message is already shown, the layout is left alone and only the message
        /// text is updated. On a first search the results grid is hidden; later searches keep it
        /// visible. Suggestions are hidden but keep their space.
        /// </summary>
        public void ShowSearchingMessage(string searchQuery, ProviderType providerType, bool isFirstSearch, bool showPrevious)
        {
            if (GuiDispatcherUtil.InvokeMethod(new Action<string, ProviderType, bool, bool>(ShowSearchingMessage), searchQuery, providerType, isFirstSearch, showPrevious))
                return;

            if (!this.messagesControl.IsSearchingMessage)
            {
                lbPictures.Visibility = Visibility.Collapsed;
                lbPictures.Pictures = null;
                gridResults.Visibility = isFirstSearch ? Visibility.Hidden : Visibility.Visible;
                btnPrevious.Visibility = showPrevious ? Visibility.Visible : Visibility.Hidden;
                if (txtAdvancedSearchNotice1.Visibility != Visibility.Collapsed)
                    txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
                if (txtAdvancedSearchNotice2.Visibility != Visibility.Collapsed)
                    txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;
                HideQuerySuggestions(false);
            }
            this.messagesControl.ShowSearchingMessage(searchQuery, providerType, isFirstSearch);
        }

        /// <summary>
        /// Drops the pictures and collapses Next, but keeps Previous and the results grid visible
        /// so the user can page back.
        /// </summary>
        public void ShowNoMoreResultsFoundMessage(string query, ProviderType providerType, bool isAdvancedSearch)
        {
            if (GuiDispatcherUtil.InvokeMethod(new Action<string, ProviderType, bool>(ShowNoMoreResultsFoundMessage), query, providerType, isAdvancedSearch))
                return;

            lbPictures.Visibility = Visibility.Collapsed;
            lbPictures.Pictures = null;
            gridResults.Visibility = Visibility.Visible;
            btnNext.Visibility = Visibility.Collapsed;
            btnPrevious.Visibility = Visibility.Visible;
            txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
            txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;
            ShowQuerySuggestions();

            this.messagesControl.ShowNoMoreResultsFoundMessage(query, providerType, isAdvancedSearch);
        }

        /// <summary>
        /// Collapses the results grid. The advanced notices follow the same rule as in
        /// ShowSearchResults.
        /// </summary>
        public void ShowNoResultsFoundMessage(string query, ProviderType providerType, bool isAdvancedSearch, bool isSearchOptionsVisible)
        {
            if (GuiDispatcherUtil.InvokeMethod(new Action<string, ProviderType, bool, bool>(ShowNoResultsFoundMessage), query, providerType, isAdvancedSearch, isSearchOptionsVisible))
                return;

            lbPictures.Visibility = Visibility.Collapsed;
            lbPictures.Pictures = null;
            gridResults.Visibility = Visibility.Collapsed;
            if (isAdvancedSearch)
            {
                if (isSearchOptionsVisible)
                {
                    txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
                    txtAdvancedSearchNotice2.Visibility = Visibility.Visible;
                }
                else
                {
                    txtAdvancedSearchNotice1.Visibility = Visibility.Visible;
                    txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
                txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;
            }
            ShowQuerySuggestions();

            this.messagesControl.ShowNoResultsFoundMessage(query, providerType, isAdvancedSearch);
        }

        /// <summary>
        /// Collapses Next and leaves the results grid as it is. Suggestions are hidden rather than
        /// collapsed.
        /// </summary>
        public void ShowSearchLimitMessage(ProviderType providerType, int totalResults)
        {
            if (GuiDispatcherUtil.InvokeMethod(new Action<ProviderType, int>(ShowSearchLimitMessage), providerType, totalResults))
                return;

            lbPictures.Visibility = Visibility.Collapsed;
            lbPictures.Pictures = null;
            btnNext.Visibility = Visibility.Collapsed;
            txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
            txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;

            HideQuerySuggestions(false);

            this.messagesControl.ShowSearchLimitMessage(providerType, totalResults);
        }

        /// <summary>
        /// Like ShowWelcomeMessage, it has no dispatcher check and expects the UI thread.
        /// </summary>
        public void ShowCurrentProviderMessage(ProviderType providerType)
        {
            lbPictures.Visibility = Visibility.Collapsed;
            lbPictures.Pictures = null;
            gridResults.Visibility = Visibility.Collapsed;
            txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
            txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;

            this.messagesControl.ShowCurrentProviderMessage(providerType);
        }

        /// <summary>
        /// The suggestion is always stored. Controls are refreshed now only if showSuggestions is
        /// true. Otherwise the next ShowSearchResults or no-results call renders it.
        /// </summary>
        public void SetQuerySuggestion(GoogleImagesQuerySuggestion suggestion, bool showSuggestions)
        {
            m_suggestion = suggestion;
            if (showSuggestions)
                this.SetQuerySuggestionOnControls();
        }

        /// <summary>
        /// A null suggestion collapses the rows. Otherwise rendering happens only while the picture
        /// list is visible, so during searching or other messages the suggestion waits.
        /// </summary>
        private void SetQuerySuggestionOnControls()
        {
            if (GuiDispatcherUtil.InvokeMethod(new Action(SetQuerySuggestionOnControls)))
                return;

            if (m_suggestion == null)
            {
                HideQuerySuggestions(true);
                return;
            }

            if (lbPictures.Visibility == Visibility.Visible)
                this.ShowQuerySuggestions();
        }

        /// <summary>
        /// Priority order: a non-blank spelling suggestion wins; otherwise a non-empty related list
        /// is shown; otherwise both rows collapse. Only one row is visible at a time.
        /// </summary>
        private void ShowQuerySuggestions()
        {
            if (m_suggestion == null)
            {
                HideQuerySuggestions(true);
                return;
            }

            if (!StringUtil.IsWhitespaceOrNullOrBlank(m_suggestion.SpellingSuggestion))
            {
                txtSpellingSuggestion.Text = m_suggestion.SpellingSuggestion;
                txtSpellingSuggestionNotice.Visibility = Visibility.Visible;
                txtRelateSearches.Visibility = Visibility.Collapsed;
            }
            else if (m_suggestion.RelatedSearches.Count > 0)
            {
                // Detaches the old links' Click handlers before clearing, so the discarded
                // hyperlinks drop their references to this control.
                foreach (Inline inline in txtRelateSearches.Inlines)
                {
                    Hyperlink hyperlink = inline as Hyperlink;
                    if (hyperlink == null) continue;
                    hyperlink.Click -= new RoutedEventHandler(RelatedSearch_Click);
                }
                txtRelateSearches.Inlines.Clear();

                // For ["a","b","c"], the row reads "Related searches: " followed by bold links a,
                // b and c. Orange ", " runs sit between them, with none after the last.
                txtRelateSearches.Inlines.Add(new Run("Related searches: "));
                for (int i = 0; i < m_suggestion.RelatedSearches.Count; i++)
                {
                    string suggestion = m_suggestion.RelatedSearches[i];
                    Hyperlink hyperlink = new Hyperlink();
                    hyperlink.Style = m_hyperlinkStyle;
                    hyperlink.FontWeight = FontWeights.Bold;
                    hyperlink.Tag = suggestion;
                    hyperlink.Click += new RoutedEventHandler(RelatedSearch_Click);
                    hyperlink.Inlines.Add(new Run(suggestion));
                    txtRelateSearches.Inlines.Add(hyperlink);
                    if (i < m_suggestion.RelatedSearches.Count - 1)
                    {
                        Run run = new Run(", ");
                        run.Foreground = Brushes.Orange;
                        txtRelateSearches.Inlines.Add(run);
                    }
                }

                txtSpellingSuggestionNotice.Visibility = Visibility.Collapsed;
                txtRelateSearches.Visibility = Visibility.Visible;
            }
            else
            {
                HideQuerySuggestions(true);
            }
        }

        /// <summary>
        /// true removes the rows from layout, while false hides them but keeps their space. Rows
        /// already Collapsed are never touched, so false cannot turn them into Hidden.
        /// </summary>
        private void HideQuerySuggestions(bool collapse)
        {
            if (txtSpellingSuggestionNotice.Visibility != Visibility.Collapsed)
                txtSpellingSuggestionNotice.Visibility = collapse ? Visibility.Collapsed : Visibility.Hidden;
            if (txtRelateSearches.Visibility != Visibility.Collapsed)
                txtRelateSearches.Visibility = collapse ? Visibility.Collapsed : Visibility.Hidden;
        }

        /// <summary>
        /// Uses the non-forcing variant.
        /// </summary>
        public void ClearResults()
        {
            this.ClearResults(false);
        }
        /// <summary>
        /// Both branches clear the pictures and collapse the results grid, both notices and both
        /// suggestion rows. The first branch skips elements that are already collapsed. The picture
        /// list's own visibility is not changed.
        /// </summary>
        public void ClearResults(bool collapse)
        {
            lbPictures.Pictures = null;
            gridResults.Visibility = Visibility.Collapsed;
            if (!collapse)
            {
                if (txtAdvancedSearchNotice1.Visibility != Visibility.Collapsed)
                    txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
                if (txtAdvancedSearchNotice2.Visibility != Visibility.Collapsed)
                    txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;
                if (txtSpellingSuggestionNotice.Visibility != Visibility.Collapsed)
                    txtSpellingSuggestionNotice.Visibility = Visibility.Collapsed;
                if (txtRelateSearches.Visibility != Visibility.Collapsed)
                    txtRelateSearches.Visibility = Visibility.Collapsed;
            }
            else
            {
                txtAdvancedSearchNotice1.Visibility = Visibility.Collapsed;
                txtAdvancedSearchNotice2.Visibility = Visibility.Collapsed;
                txtSpellingSuggestionNotice.Visibility = Visibility.Collapsed;
                txtRelateSearches.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
