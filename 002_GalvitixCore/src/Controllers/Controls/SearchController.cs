/*
 * Turns events from the search control, main window, menus, options and lightbox panels and
 * preview into searches run by one current SearchManager at a time. Search(options, true) replaces
 * the manager, resets the start index and begins a log record. Paging moves m_startIndex by the
 * page size and calls Search again with isFirstSearch false, which reuses the manager's example
 * options. Progress and results come back through the manager's events and are drawn under
 * m_displayIsChangingLock, while m_changeIndexLock guards the start index. Preview stepping walks
 * the current page or the lightbox, and at a page edge it sets a flag naming which picture to
 * preview when the new page arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Windows;
using Galvitix.Core.Client.Windows.Docking;
using Galvitix.Core.Controllers.Menus;
using Galvitix.Core.Lightbox;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.All;
using Galvitix.Core.Providers.Google.Impl;
using Galvitix.Core.Providers.Local;
using Galvitix.Core.Search;
using Galvitix.Core.Settings;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Utils;
using Galvitix.Core.Web.WebService.Logs;
using Window=System.Windows.Window;
using IDataObject=System.Windows.IDataObject;
using DataFormats=System.Windows.Forms.DataFormats;

namespace Galvitix.Core.Controllers.Controls {
    internal class SearchController {
        // Simple Data Members

        private int m_startIndex;
        /// <summary>
        /// Records whether the picture in the preview was last picked from the search results or
        /// from the lightbox. The preview's next and previous requests use it to step through the
        /// matching list.
        /// </summary>
        private PictureSelectedSource m_lastPictureSelectedSource;
        /// <summary>
        /// The last suggestion fetched for a query, read and written under m_suggestionLock.
        /// GetQuerySuggestion shows it again when the same query comes back, and
        /// SearchControl_DidYouMean searches its spelling suggestion.
        /// </summary>
        private GoogleImagesQuerySuggestion m_lastSuggestion;

        /// <summary>
        /// These are set when preview stepping crosses a page edge. Once the new page arrives,
        /// SearchManager_ResultsFound previews its first picture after a forward step or its last
        /// picture after a backward step. Both are cleared when a first search starts, when the
        /// user pages by hand and when the user picks a picture.
        /// </summary>
        private bool m_showFirstPictureInPreviewWhenSearchEnds;
        private bool m_showLastPictureInPreviewWhenSearchEnds;

        /// <summary>
        /// A log record is created at the end of each first search. DestroySearchManager writes the
        /// viewed count into it and sends it, so each record is completed when its manager is
        /// replaced or dropped.
        /// </summary>
        private LogSearch m_logSearch;

        // State Variables

        private ProviderType m_providerType;

        // Objects

        private SearchManager m_searchManager;
        /// <summary>
        /// Holds the page shown now, or null when no results are on screen. The preview stepping
        /// and CancelSearch read it, and it is reset wherever the results are cleared.
        /// </summary>
        private SearchResults m_searchResults;

        // Controls

        private readonly MainWindow m_window;
        private readonly SearchControl m_searchControl;

        // Complex Controllers

        private PreviewController m_previewController;
        private SearchOptionsController m_searchOptionsController;

        /// <summary>
        /// The providers and history menus are built once in the constructor and kept. Their
        /// MenuClosed events reset the matching button state on the control.
        /// </summary>
        private readonly ProvidersMenuController m_providersMenuController;
        private readonly SearchHistoryMenuController m_searchHistoryMenuController;
        private LightboxController m_lightboxController;

        // Events

        public event Action Exit;

        // Private fields

        private bool m_activate = true;

        // Locks

        private readonly object m_suggestionLock = new object();
        /// <summary>
        /// m_activatedLock serialises the activation chains between the main window, the options
        /// panel and the lightbox. m_changeIndexLock guards m_startIndex and the start of searches.
        /// m_displayIsChangingLock keeps the messages and results drawn on the control from
        /// interleaving.
        /// </summary>
        private readonly object m_activatedLock = new object();
        private readonly object m_changeIndexLock = new object();
        private readonly object m_displayIsChangingLock = new object();

        /// <summary>
        /// Search compares the current provider with this one to decide whether to add the preset
        /// to the search log entry.
        /// </summary>
        private readonly ProviderType m_allProviderType = new ProviderType(typeof (AllProvider));

        /// <summary>
        /// Wires every part together. It reads the saved provider, builds the search control and
        /// hooks all of its events, and then builds the menus, the preview, the main window, and
        /// the options and lightbox controllers. The options and lightbox controllers wrap panels
        /// taken from the search control, so the control must exist first. The lightbox-state
        /// listener is attached only while the setting to open the lightbox when a picture is added
        /// is on.
        /// </summary>
        public SearchController() {
            // Initialize simple data members

            m_providerType = AppSettings.Search.ProviderType;

            // Initialize controls

            m_searchControl = new SearchControl();
            // The provider is pushed into the control here and into the options and providers menu
            // below. SetProviderType later updates all three together so they stay in step.
            m_searchControl.ProviderType = m_providerType;

            m_searchControl.Next += SearchControl_Next;
            m_searchControl.Invite += SearchControl_Invite;
            m_searchControl.Browse += SearchControl_Browse;
            m_searchControl.Search += SearchControl_Search;
            m_searchControl.Previous += SearchControl_Previous;
            m_searchControl.DidYouMean += SearchControl_DidYouMean;
            m_searchControl.DataDropped += SearchControl_DataDropped;
            m_searchControl.ClearResultsRequired += SearchControl_ClearResults;
            m_searchControl.CancelSearch += SearchControl_CancelSearch;
            m_searchControl.ShowAllResults += SearchControl_ShowAllResults;
            m_searchControl.ChangeProvider += SearchControl_ChangeProvider;
            m_searchControl.PictureSelected += SearchControl_PictureSelected;
            m_searchControl.ShowSearchOptions += SearchControl_ShowSearchOptions;
            m_searchControl.OpenProvidersMenu += SearchControl_OpenProvidersMenu;
            m_searchControl.PicturesCountChanged += SearchControl_PicturesCountChanged;
            m_searchControl.PicturesCountInitialized += SearchControl_PicturesCountInitialized;
            m_searchControl.Maximize += SearchControl_Maximize;
            m_searchControl.Minimize += SearchControl_Minimize;
            m_searchControl.Restore += SearchControl_Restore;
            m_searchControl.ChangeState += SearchControl_ChangeState;
            m_searchControl.OpenMenu += SearchControl_OpenMenu;
            m_searchControl.Close += SearchControl_Close;
            m_searchControl.Lightbox += SearchControl_Lightbox;
            m_searchControl.Back += SearchControl_Back;
            m_searchControl.Forward += SearchControl_Forward;
            m_searchControl.History += SearchControl_History;

            // Complex controllers

            m_providersMenuController = new ProvidersMenuController(m_searchControl, m_providerType);
            m_providersMenuController.MenuClosed += ProvidersMenuController_MenuClosed;
            m_providersMenuController.ProviderChanged += ProvidersMenuController_ProviderChanged;

            m_searchHistoryMenuController = new SearchHistoryMenuController();
            m_searchHistoryMenuController.MenuClosed += SearchHistoryMenuController_MenuClosed;
            m_searchHistoryMenuController.SearchManagerChanged += SearchHistoryMenuController_SearchManagerChanged;

            m_previewController = new PreviewController();
            m_previewController.Next += PreviewController_NextImage;
            m_previewController.Search += PreviewController_Search;
            m_previewController.Closed += PreviewController_ResetImageSelection;
            m_previewController.Previous += PreviewController_PreviousImage;

            // Windows

            m_window = new MainWindow(AppSettings.Search.IsDocked, AppSettings.Search.DockState,
                                      AppSettings.Search.FloatState);
            // The window hosts the control made above. The saved dock and float states passed to
            // its constructor decide where the window appears.
            m_window.Control = m_searchControl;
            m_window.Exit += Window_Exit;
            m_window.Closed += Window_Closed;
            m_window.MenuClosed += Window_MenuClosed;
            m_window.MoveDockChanged += Window_MoveDockChanged;
            m_window.DockChanged += Window_DockChanged;
            m_window.StateChanged += Window_StateChanged;
            m_window.StateChanging += Window_StateChanging;
            m_window.Activated += Window_Activated;
            m_window.Deactivated += Window_Deactivated;
            m_window.TopmostChanged += Window_TopmostChanged;
            m_window.SizeChanged += Window_SizeChanged;
            m_window.LocationChanged += Window_LocationChanged;

            m_window.AutoHideShow += Window_AutoHideShow;
            m_window.AutoHideHide += Window_AutoHideHide;

            // Built from the control's own options panel, once; ShowSearchOptions shows it again.
            m_searchOptionsController = new SearchOptionsController(m_searchControl.SearchOptionsControl);
            m_searchOptionsController.ProviderType = m_providerType;
            m_searchOptionsController.Search += SearchOptionsController_Search;
            m_searchOptionsController.MouseEnter += SearchOptionsController_MouseEnter;
            m_searchOptionsController.MouseLeave += SearchOptionsController_MouseLeave;
            m_searchOptionsController.Activated += SearchOptionsController_Activated;
            m_searchOptionsController.IsOpenChanged += SearchOptionsController_IsOpenChanged;

            m_lightboxController = new LightboxController(m_searchControl.LightboxControl);
            m_lightboxController.MouseEnter += LightboxController_MouseEnter;
            m_lightboxController.MouseLeave += LightboxController_MouseLeave;
            m_lightboxController.PictureSelected += LightboxController_PictureSelected;
            m_lightboxController.Activated += LightboxController_Activated;
            m_lightboxController.IsOpenChanged += LightboxController_IsOpenChanged;

            // LightboxManager_StateChanged removes this listener and clears the setting the first
            // time a picture is added, so the lightbox opens on its own once at most.
            if (AppSettings.Search.OpenLightboxWhenPictureAdded) {
                LightboxManager.StateChanged += LightboxManager_StateChanged;
            }
        }

        /// <summary>
        /// Replaces the current manager. The old manager is torn down first. Then the given manager
        /// is reused, as when navigating history, or a new one is made for the current provider.
        /// Only a new manager is added to search history: the result of AddSearch decides whether
        /// Back is enabled, and Forward is turned off. Handlers are attached to whichever manager
        /// is used, matching their removal in DestroySearchManager.
        /// </summary>
        private void InitializeSearchManager(SearchManager searchManager, string queryForDisplay) {
            DestroySearchManager();

            m_searchManager = searchManager ?? new SearchManager(m_providerType);
            // The display query is stored on the manager so the results text and a restored
            // history entry show the same query.
            m_searchManager.QueryForDisplay = queryForDisplay;

            if (searchManager == null) {
                m_searchControl.BackButtonEnabled = SearchHistoryManager.AddSearch(m_searchManager);
                m_searchControl.ForwardButtonEnabled = false;
            }

            m_searchManager.ResultsFound += SearchManager_ResultsFound;
            m_searchManager.NoResultsFound += SearchManager_NoResultsFound;
            m_searchManager.SearchInProgress += SearchManager_SearchInProgress;
        }

        /// <summary>
        /// Ends the current search. It reads the viewed count before dropping the manager, releases
        /// the manager's temporary data and detaches the handlers so that later events from it no
        /// longer reach this controller. It then completes the pending search log with that count
        /// and sends it. It does nothing when no manager exists, so callers can run it before any
        /// new search.
        /// </summary>
        private void DestroySearchManager() {
            if (m_searchManager == null) {
                return;
            }

            int viewed = m_searchManager.TotalViewedResults;
            if (Log.Debug()) {
                Log.Debug("{0} pictures viewed in last search", viewed);
            }
            m_searchManager.DisposeTemp();

            m_searchManager.ResultsFound -= SearchManager_ResultsFound;
            m_searchManager.NoResultsFound -= SearchManager_NoResultsFound;
            m_searchManager.SearchInProgress -= SearchManager_SearchInProgress;

            m_searchManager = null;
            if (m_logSearch != null) {
                m_logSearch.ViewedResults = viewed;
                m_logSearch.ExecuteBulk();
            }

            // A garbage collection is requested once the manager has been released.
            GcUtil.Gc();
        }

        /// <summary>
        /// Switches every view to a new provider and, when search is true, reruns the query with
        /// it. The query text is kept only when both the old and the new provider treat queries as
        /// global; otherwise the box is cleared. For example, switching between two global
        /// providers keeps "cats". Switching to a provider that is not global empties the box, and
        /// unless that provider allows empty searches, its provider message is shown instead of
        /// running a search.
        /// </summary>
        private void SetProviderType(ProviderType providerType, bool search) {
            // Returns at once when the provider is the same one.
            // SearchControl_PicturesCountInitialized relies on this early return.
            if (m_providerType == providerType) {
                return;
            }
            string query;
            if (m_providerType.IsQueryGlobal && providerType.IsQueryGlobal) {
                query = m_searchControl.Query;
            }
            else {
                query = null;
            }

            // The Search handler is detached while the query is written. If writing the query
            // raises Search on the control, it then does not reach SearchControl_Search partway
            // through the provider change. The same guard is used wherever this controller writes
            // the query.
            m_searchControl.Search -= SearchControl_Search;
            m_providerType = providerType;
            m_searchControl.ProviderType = providerType;
            m_searchOptionsController.ProviderType = providerType;
            m_providersMenuController.ProviderType = providerType;

            m_searchControl.Query = query;
            m_searchControl.Search += SearchControl_Search;

            if (!search) {
                return;
            }
            
            // A search runs when the query has text or when the provider accepts an empty search.
            // The searching message is shown before Search is called.
            if (!StringUtil.IsWhitespaceOrNullOrBlank(m_searchControl.Query) || providerType.IsEmptySearchEnabled) {
                ProviderSearchOptions searchOptions = m_searchOptionsController.SearchOptions;
                searchOptions.Query = m_searchControl.Query;

                m_searchControl.ShowSearchingMessage(searchOptions.QueryForDisplay, m_providerType, true, false);

                Search(searchOptions, true);
            }
            else {
                // No current results since we have empty query

                m_searchResults = null;
                // With no query, the old results, the manager and its pending log are cleared, and
                // the provider's message takes their place.
                m_searchControl.ClearResults();
                DestroySearchManager();

                lock (m_displayIsChangingLock) {
                    m_searchControl.ShowCurrentProviderMessage(m_providerType);
                }
            }
        }

        /// <summary>
        /// Convenience overload. When isFirstSearch is true, a new manager is made rather than a
        /// history manager being reused.
        /// </summary>
        private void Search(ProviderSearchOptions searchOptions, bool isFirstSearch) {
            Search(searchOptions, isFirstSearch, null);
        }

        /// <summary>
        /// Runs a search with the current manager. A first search clears the control, installs a
        /// manager (the given history one or a new one), starts at that manager's last index or at
        /// 0, clears the edge-preview flags and forgets the shown results. Any later call is a page
        /// change and reuses the manager's example options. The options are cloned and given the
        /// start index and page size. A suggestion is fetched or cleared, the manager searches, and
        /// the keyword history is updated. Nothing happens for null options, or for an empty query
        /// the provider cannot search.
        /// </summary>
        private void Search(ProviderSearchOptions searchOptions, bool isFirstSearch, SearchManager searchManager) {
            if (searchOptions == null || (searchOptions.IsQueryEmpty && !m_providerType.IsEmptySearchEnabled)) {
                return;
            }
            
            // The whole sequence runs under m_changeIndexLock, so the start index cannot change
            // between reading it and passing it to the manager. MoveToNextPage and the other
            // paging paths already hold this lock when they call in; C# locks are reentrant, so
            // this does not block.
            lock (m_changeIndexLock) {
                if (isFirstSearch) {
                    m_searchControl.ClearResults();
                    InitializeSearchManager(searchManager, searchOptions.QueryForDisplay);

                    // A restored history entry resumes at the index its manager last used. For
                    // example, a manager whose LastStartIndex is 40 resumes on the page starting
                    // at 40, while a new search starts at 0.
                    m_startIndex = searchManager != null ? searchManager.LastStartIndex : 0;

                    m_showFirstPictureInPreviewWhenSearchEnds = false;
                    m_showLastPictureInPreviewWhenSearchEnds = false;

                    if (m_searchResults != null) {
                        m_searchResults = null;
                    }
                }

                // Without a manager there is nothing to search with. This happens, for example,
                // when a page change arrives after the results were cleared.
                if (m_searchManager == null) {
                    return;
                }

                if (!isFirstSearch) {
                    searchOptions = m_searchManager.ExampleSearchOptions;
                }

                searchOptions = searchOptions.Clone();      // Just to be on the safe side in case that options object is changed by search manager

                searchOptions.StartIndex = m_startIndex;
                // The page size comes from how many pictures the control can show, so a resize
                // changes Count for the next request.
                searchOptions.Count = m_searchControl.PicturesCount;

                // Async query suggestion search

                if (m_providerType.QuerySuggestionEnabled) {
                    // The suggestion request is handed to AsyncHelper.FireAndForget with the
                    // query. GetQuerySuggestion takes m_suggestionLock itself, since it may run
                    // alongside this code.
                    AsyncHelper.FireAndForget(new Action<string>(GetQuerySuggestion), searchOptions.Query);
                }
                else {
                    // A provider without suggestions clears any suggestion left over from an
                    // earlier provider. Because m_lastSuggestion is then set to null, the clearing
                    // happens once.
                    lock (m_suggestionLock) {
                        if (m_lastSuggestion != null) {
                            m_searchControl.SetQuerySuggestion(null, true);
                            m_lastSuggestion = null;
                        }
                    }
                }

                // Actual search

                m_searchManager.Search(searchOptions, !searchOptions.IsDefaultOptions, m_searchControl.PictureColumns);
                
                // Add to keyword history if needed

                if (m_providerType.IsKeywordHistoryEnabled &&
                    !StringUtil.IsWhitespaceOrNullOrBlank(searchOptions.Query)) {

                    KeywordHistoryManager.AddKeyword(searchOptions.Query);
                }

                // Log search

                if (!isFirstSearch) {
                    // Page changes stop here. Paging therefore keeps the first search's log record
                    // instead of creating another one.
                    return;
                }

                string additionalInformation = null;

                // For the all-providers search, the preset is added to the log entry:
                // "Preset:Custom-" followed by the selected custom preset, or "Preset:" followed
                // by the preset name.
                if (m_providerType.Equals(m_allProviderType)) {
                    AllProviderSearchOptions options = searchOptions as AllProviderSearchOptions;
                    if (options != null) {
                        if (options.SearchPreset == AllProviderSearchPreset.Custom) {
                            additionalInformation = string.Format("Preset:Custom-{0}", options.SelectedCustomPreset);
                        }
                        else {
                            additionalInformation = string.Format("Preset:{0}", EnumUtil.EnumToString(options.SearchPreset));
                        }
                    }
                }

                // InitializeSearchManager has already completed and sent the previous record
                // through DestroySearchManager, so this record starts fresh for the new manager.
                m_logSearch = new LogSearch(searchOptions.Query, m_providerType.DisplayName, !searchOptions.IsDefaultOptions, additionalInformation);
            }
        }

        /// <summary>
        /// Shows the query suggestion for a query. A cached suggestion for the same query is shown
        /// again without a request. Otherwise the stale suggestion is cleared, and a new one is
        /// requested through GoogleImages outside the lock, so other callers are not held up while
        /// it waits. The new suggestion is then cached and shown.
        /// </summary>
        private void GetQuerySuggestion(string query) {
            lock (m_suggestionLock) {
                if (m_lastSuggestion != null) {
                    if (m_lastSuggestion.Query == query) {
                        m_searchControl.SetQuerySuggestion(m_lastSuggestion, false);
                        return;
                    }

                    m_searchControl.SetQuerySuggestion(null, false);
                }
            }

            var googleImages = new GoogleImages();
            var suggestion = googleImages.GetQuerySuggestion(query);

            // Another call may have stored a suggestion in the meantime; the last call to finish
            // is the one that stays cached.
            lock (m_suggestionLock) {
                m_lastSuggestion = suggestion;
            }

            m_searchControl.SetQuerySuggestion(suggestion, true);
        }

        /// <summary>
        /// A picture can be previewed only once its thumbnail has finished downloading and the
        /// download has not failed. Picture selection and preview stepping both skip pictures that
        /// fail this check.
        /// </summary>
        private static bool IsPictureValidToPreview(Picture picture) {
            return !picture.Thumbnail.IsDownloading && !picture.Thumbnail.DownloadFailed;
        }

        /// <summary>
        /// Advances m_startIndex by one page and reruns the search, so with 20 pictures per page
        /// the start goes 0, 20, 40. It returns false only when there is no manager. The preview's
        /// next-image step uses that result to drop its first-picture flag.
        /// </summary>
        private bool MoveToNextPage() {
            if (m_searchManager == null) {
                if (Log.Error()) {
                    Log.Error("NextPageRequested, but current search manager is null");
                }
                return false;       // Nowhere to move, search manager was nullified
            }

            lock (m_changeIndexLock) {
                m_startIndex += m_searchControl.PicturesCount;

                SetResultsTextAndStartSearch();
            }

            return true;            // Requested to move to next page
        }

        /// <summary>
        /// Moves back one page and clamps at 0. It returns false when there is no manager or when
        /// the first page is already shown. For example, a start of 10 with 20 pictures per page
        /// gives -10, which is clamped to 0. A start like 10 can arise after the page size changed.
        /// </summary>
        private bool MoveToPreviousPage() {
            if (m_searchManager == null) {
                if (Log.Error()) {
                    Log.Error("NextPageRequested, but current search manager is null");
                }
                return false;       // Nowhere to move, search manager was nullified
            }

            lock (m_changeIndexLock) {
                if (m_startIndex == 0) {
                    return false;   // Can't move to previous page, we're at the beginning
                }

                m_startIndex -= m_searchControl.PicturesCount;

                if (m_startIndex < 0) {
                    m_startIndex = 0;
                }

                SetResultsTextAndStartSearch();
            }

            return true;            // Requested to move to previous page
        }

        /// <summary>
        /// Shows the 1-based range of the requested page, then starts the page search. For example,
        /// a start of 40 with 20 per page shows 41 to 60, plus the estimated total when the manager
        /// has one. Callers hold m_changeIndexLock and have already checked that a manager exists.
        /// Because isFirstSearch is false, Search replaces the options built here with the
        /// manager's example options.
        /// </summary>
        private void SetResultsTextAndStartSearch() {
            if (m_searchManager.EstimatedTotalResultsCountAvailable) {
                m_searchControl.SetResultsText(m_startIndex + 1, m_startIndex + m_searchControl.PicturesCount,
                                               m_searchManager.EstimatedTotalResultsCount,
                                               m_searchManager.QueryForDisplay);
            }
            else {
                m_searchControl.SetResultsText(m_startIndex + 1, m_startIndex + m_searchControl.PicturesCount,
                                               m_searchManager.QueryForDisplay);
            }

            ProviderSearchOptions options = m_searchOptionsController.SearchOptions;
            options.Query = m_searchControl.Query;
            Search(options, false);
        }

        private void ResetSearchOptions() {
            m_searchOptionsController.ResetSearchOptions();
        }

        /// <summary>
        /// The one lightbox controller, which only hides its window, is shown again: a hidden one
        /// takes the maximized state. It is then positioned against the main window.
        /// </summary>
        private void ShowLightbox() {
            if (!m_lightboxController.IsVisible) {
                if (m_window.WindowState == WindowState.Maximized) {
                    m_lightboxController.IsMaximized = true;
                }
            }

            m_lightboxController.Topmost = m_window.Topmost;
            m_lightboxController.ParentWindowSizeDockLocationChanged(m_window.Left, m_window.Top, m_window.Width,
                                                                     m_window.Height, m_window.IsDocked,
                                                                     m_window.DockingPosition);
            m_lightboxController.Show();
        }

        /// <summary>
        /// Restores a search from history. Back and Forward are enabled according to the item's
        /// place in the list, the provider is switched, the stored manager is rerun from its last
        /// start index, and its display query is put back in the box.
        /// </summary>
        private void SearchHistory(SearchHistory searchHistory) {
            SearchManager searchManager = searchHistory.SearchManager;

            if (searchManager == null) {
                if (Log.Error()) {
                    Log.Error("Got search history but manager is null");
                }
                return;
            }

            lock (m_changeIndexLock) {
                m_searchControl.BackButtonEnabled = !searchHistory.IsFirst;
                m_searchControl.ForwardButtonEnabled = !searchHistory.IsLast;

                // The provider switch runs before the search. SetProviderType is called with
                // search false, so it does not start a second search or clear the restored one.
                SetProviderType(searchManager.ProviderType, false);

                // The history manager is passed in, so InitializeSearchManager reuses it and does
                // not add another history entry.
                Search(searchManager.ExampleSearchOptions, true, searchManager);
                // The query is written with the Search handler detached. If the control raises
                // Search on this write, it does not start a fresh search that would replace the
                // restored one.
                m_searchControl.Search -= SearchControl_Search;
                m_searchControl.Query = searchManager.QueryForDisplay;
                m_searchControl.Search += SearchControl_Search;
            }
        }

        // Public Methods

        public void Show(bool isStartup) {
            // At startup the window is shown fully transparent and minimized, and it is taken off
            // the taskbar before its opacity is restored. Otherwise the window is shown and
            // activated.
            if (isStartup) {
                m_window.Opacity = 0;
                m_window.DockState.WindowState = WindowState.Minimized;
            }

            m_window.Show();

            if (isStartup) {
                m_window.ShowInTaskbar = false;
                m_window.WindowState = WindowState.Minimized;
                m_window.Opacity = 1;
            }
            else {
                m_window.Activate();
            }
        }

        /// <summary>
        /// Drops the current results and manager, sending the pending log, then shows the welcome
        /// message with an empty query.
        /// </summary>
        public void ShowWelcomePage() {
            m_searchResults = null;

            DestroySearchManager();
            lock (m_displayIsChangingLock) {
                m_searchControl.ShowWelcomeMessage();
                m_searchControl.Query = null;
            }
        }

        /// <summary>
        /// Shuts down the preview and options controllers. It then saves the provider and the
        /// window's dock and float states, which the constructor reads on the next start.
        /// </summary>
        public void Shutdown() {
            if (m_previewController != null) {
                m_previewController.Shutdown();
            }

            m_searchOptionsController.Shutdown();

            // Save current provider type, window dock status and states

            AppSettings.Search.ProviderType = m_providerType;
            AppSettings.Search.DockState = m_window.DockState;
            AppSettings.Search.FloatState = m_window.FloatState;
            AppSettings.Search.IsDocked = m_window.IsDocked;
        }

        // Private Event-Handlers

        // Incoming events from search manager

        private void SearchManager_SearchInProgress(string query) {
            // Called by the manager while a search is running. The start index is copied under
            // m_changeIndexLock. The message is told whether no results are shown yet and whether
            // the search is for a page after the first.
            int startIndex;
            lock (m_displayIsChangingLock) {
                lock (m_changeIndexLock) {
                    startIndex = m_startIndex;
                }
                m_searchControl.ShowSearchingMessage(query, m_providerType, m_searchResults == null, startIndex > 0);
            }
        }

        /// <summary>
        /// isLimited means the provider stopped short, and a limit message with the estimated total
        /// is shown. Otherwise, anyResultsAvailable tells apart a search that found nothing at all
        /// from a page past the last results. The nothing-found message also receives whether
        /// advanced options were used and whether the options panel is open.
        /// </summary>
        private void SearchManager_NoResultsFound(string query, ProviderType providerType, int startIndex, int endIndex,
                                                  bool anyResultsAvailable, bool isLimited) {
            lock (m_displayIsChangingLock) {
                if (isLimited) {
                    m_searchControl.ShowSearchLimitMessage(m_searchManager.ProviderType, m_searchManager.EstimatedTotalResultsCount);
                    return;
                }

                if (!anyResultsAvailable) {
                    // No results found

                    m_searchControl.ShowNoResultsFoundMessage(query, m_providerType,
                                                              m_searchManager.IsAdvancedSearch, m_searchOptionsController.IsVisible);
                }
                else {
                    // No more results

                    m_searchControl.ShowNoMoreResultsFoundMessage(query, m_providerType,
                                                                  m_searchManager.IsAdvancedSearch);
                }
            }
        }

        /// <summary>
        /// Stores the page and draws it. If preview stepping crossed a page edge, the new page's
        /// first or last picture is then sent straight to the preview.
        /// </summary>
        private void SearchManager_ResultsFound(SearchResults searchResults) {
            lock (m_displayIsChangingLock) {
                m_searchResults = searchResults;
                m_searchControl.ShowSearchResults(searchResults, m_searchOptionsController.IsVisible);

                if (m_showFirstPictureInPreviewWhenSearchEnds) {
                    m_previewController.PreviewPicture(m_searchResults.Pictures[0]);
                }
                else if (m_showLastPictureInPreviewWhenSearchEnds) {
                    m_previewController.PreviewPicture(m_searchResults.Pictures[m_searchResults.Pictures.Count - 1]);
                }
            }
        }

        // Incoming events from search control

        private void SearchControl_PicturesCountInitialized() {
            // The page size is known only once the control has laid itself out. SetProviderType
            // with search false then pushes the provider into every view without searching. The
            // provider is unchanged, so that call returns at its first check. The welcome
            // message is shown unless the user turned it off.
            if (AppSettings.Search.ShowWelcomeMessageOnStartup) {
                m_searchControl.ShowWelcomeMessage();
            }
            else {
                m_searchControl.ShowCurrentProviderMessage(m_providerType);
            }

            SetProviderType(m_providerType, false);
        }

        /// <summary>
        /// A search from the query box starts from the options panel's current options, with the
        /// typed query placed in them.
        /// </summary>
        private void SearchControl_Search(string query) {
            ProviderSearchOptions options = m_searchOptionsController.SearchOptions;
            options.Query = query;

            Search(options, true);
        }

        private void SearchControl_OpenProvidersMenu() {
            // The button state on the control and the menu's open state are set together;
            // ProvidersMenuController_MenuClosed clears the button again.
            m_searchControl.IsProvidersMenuOpen = true;
            m_providersMenuController.IsOpen = true;
        }

        /// <summary>
        /// Paging by hand cancels any pending edge preview, so the new page arrives without a
        /// picture being previewed.
        /// </summary>
        private void SearchControl_Previous() {
            m_showFirstPictureInPreviewWhenSearchEnds = false;
            m_showLastPictureInPreviewWhenSearchEnds = false;
            MoveToPreviousPage();
        }

        private void SearchControl_Next() {
            m_showFirstPictureInPreviewWhenSearchEnds = false;
            m_showLastPictureInPreviewWhenSearchEnds = false;
            MoveToNextPage();
        }

        /// <summary>
        /// When the page size changes while a search is open, the same start index is searched
        /// again with the new count. For example, a start of 40 growing from 20 to 30 per page
        /// shows 41 to 70.
        /// </summary>
        private void SearchControl_PicturesCountChanged(int count) {
            if (m_searchManager == null) {
                return;
            }

            lock (m_changeIndexLock) {
                SetResultsTextAndStartSearch();
            }
        }

        /// <summary>
        /// Opens the preview for a picture clicked in the results. A picture whose thumbnail is
        /// still downloading or has failed is refused: the previous selection is put back with this
        /// handler detached, so restoring it does not re-enter this method. A valid picture is
        /// recorded as displayed, and the lightbox selection is cleared. Later next and previous
        /// requests then follow the search results.
        /// </summary>
        private void SearchControl_PictureSelected(Picture picture, int index, object previousPicture) {
            if (picture == null) {
                return;
            }

            m_showFirstPictureInPreviewWhenSearchEnds = false;
            m_showLastPictureInPreviewWhenSearchEnds = false;

            if (!IsPictureValidToPreview(picture)) {
                m_searchControl.PictureSelected -= SearchControl_PictureSelected;
                m_searchControl.SelectedPicture = previousPicture;
                m_searchControl.PictureSelected += SearchControl_PictureSelected;
                return;
            }
            
            // The preview controller is made on the first selection and kept.
            if (m_previewController == null) {
                m_previewController = new PreviewController();
                m_previewController.Next += PreviewController_NextImage;
                m_previewController.Search += PreviewController_Search;
                m_previewController.Closed += PreviewController_ResetImageSelection;
                m_previewController.Previous += PreviewController_PreviousImage;
            }

            DisplayedPicturesManager.AddPicture(picture);

            m_lightboxController.SelectedPicture = null;
            m_previewController.PreviewPicture(picture);
            m_previewController.Show();

            m_lastPictureSelectedSource = PictureSelectedSource.Search;
        }

        private void SearchControl_History() {
            // Same pairing as the providers menu: SearchHistoryMenuController_MenuClosed clears
            // the button when the menu closes.
            m_searchControl.IsSearchHistoryMenuOpen = true;
            m_searchHistoryMenuController.IsOpen = true;
        }

        /// <summary>
        /// Back and Forward ask the history manager for the neighbouring entry, and SearchHistory
        /// restores it.
        /// </summary>
        private void SearchControl_Forward() {
            SearchHistory(SearchHistoryManager.Forward());
        }

        private void SearchControl_Back() {
            SearchHistory(SearchHistoryManager.Back());
        }

        // Lightbox

        private void LightboxController_PictureSelected(Picture picture, int index, object previousPicture) {
            // Works like SearchControl_PictureSelected but for the lightbox, without the thumbnail
            // check. The search selection is cleared, and later next and previous requests step
            // through the lightbox.
            if (picture == null) {
                return;
            }

            m_showFirstPictureInPreviewWhenSearchEnds = false;
            m_showLastPictureInPreviewWhenSearchEnds = false;

            if (m_previewController == null) {
                m_previewController = new PreviewController();
                m_previewController.Next += PreviewController_NextImage;
                m_previewController.Search += PreviewController_Search;
                m_previewController.Closed += PreviewController_ResetImageSelection;
                m_previewController.Previous += PreviewController_PreviousImage;
            }

            DisplayedPicturesManager.AddPicture(picture);

            m_searchControl.SelectedPicture = null;  // Deactivate search pictures
            m_previewController.PreviewPicture(picture);
            m_previewController.Show();

            m_lastPictureSelectedSource = PictureSelectedSource.Lightbox;
        }

        /// <summary>
        /// When the lightbox window gets focus, the main window, the options panel and the lightbox
        /// are activated in turn, ending on the lightbox. All three Activated handlers are removed
        /// first, so these calls do not re-enter this method, Window_Activated or the options
        /// handler, and they are put back afterwards. m_activatedLock keeps this chain from
        /// overlapping with the options panel's chain.
        /// </summary>
        private void LightboxController_Activated() {
            lock (m_activatedLock) {
                m_window.Activated -= Window_Activated;
                m_lightboxController.Activated -= LightboxController_Activated;
                m_searchOptionsController.Activated -= SearchOptionsController_Activated;
                
                m_window.Activate();
                m_searchOptionsController.Activate();
                m_lightboxController.Activate();

                m_window.Activated += Window_Activated;
                m_lightboxController.Activated += LightboxController_Activated;
                m_searchOptionsController.Activated += SearchOptionsController_Activated;
            }
        }

        /// <summary>
        /// The control's lightbox button follows the open state. The first time the lightbox opens,
        /// opening it automatically when a picture is added is turned off and the listener is
        /// removed.
        /// </summary>
        private void LightboxController_IsOpenChanged(bool isOpen) {
            m_searchControl.IsLightboxOpen = isOpen;

            if (isOpen && AppSettings.Search.OpenLightboxWhenPictureAdded) {
                LightboxManager.StateChanged -= LightboxManager_StateChanged;
                AppSettings.Search.OpenLightboxWhenPictureAdded = false;
            }
        }

        /// <summary>
        /// A provider picked on the control switches the provider and reruns the query.
        /// </summary>
        private void SearchControl_ChangeProvider(ProviderType providerType) {
            SetProviderType(providerType, true);
        }

        /// <summary>
        /// Resets the options panel to its defaults and reruns the current query as a first search.
        /// </summary>
        private void SearchControl_ShowAllResults() {
            ResetSearchOptions();

            ProviderSearchOptions options = m_searchOptionsController.SearchOptions;
            options.Query = m_searchControl.Query;

            Search(options, true);
        }

        /// <summary>
        /// When the window is docked and the lightbox is visible, the lightbox is hidden first and
        /// the options are shown only when its HideComplete event fires. Otherwise the options open
        /// at once. SearchControl_Lightbox does the reverse.
        /// </summary>
        private void SearchControl_ShowSearchOptions() {
            if (m_window.IsDocked && m_lightboxController.IsVisible) {
                m_lightboxController.HideComplete += LightboxController_HideComplete;
                m_lightboxController.Hide();
            }
            else {
                ShowSearchOptions();
            }
        }

        /// <summary>
        /// One-shot handler: it unhooks itself, so a later hide of the lightbox does not open the
        /// options again.
        /// </summary>
        private void LightboxController_HideComplete() {
            m_lightboxController.HideComplete -= LightboxController_HideComplete;
            ShowSearchOptions();
        }

        /// <summary>
        /// Like ShowLightbox: the one options controller is shown again, a hidden one matched to
        /// the maximized state, and placed against the main window.
        /// </summary>
        private void ShowSearchOptions() {
            if (!m_searchOptionsController.IsVisible) {
                if (m_window.WindowState == WindowState.Maximized) {
                    m_searchOptionsController.IsMaximized = true;
                }
            }

            m_searchOptionsController.Topmost = m_window.Topmost;
            m_searchOptionsController.ParentWindowSizeDockLocationChanged(m_window.Left, m_window.Top, m_window.Width,
                                                                          m_window.Height, m_window.IsDocked,
                                                                          m_window.DockingPosition);
            m_searchOptionsController.Show();
        }

        /// <summary>
        /// Clears the results, the manager and the query, and shows the provider message.
        /// ClearResults(true) runs after the display lock has been released.
        /// </summary>
        private void SearchControl_ClearResults() {
            m_searchResults = null;
            DestroySearchManager();

            lock (m_displayIsChangingLock) {
                m_searchControl.ShowCurrentProviderMessage(m_providerType);
                m_searchControl.Query = null;
            }

            m_searchControl.ClearResults(true);
        }

        /// <summary>
        /// Stops the manager, then keeps the shown page if it has pictures. Otherwise the manager
        /// is dropped too and the provider message comes back.
        /// </summary>
        private void SearchControl_CancelSearch() {
            if (m_searchManager != null) {
                m_searchManager.Cancel();
            }

            lock (m_displayIsChangingLock) {
                if (m_searchResults != null && m_searchResults.Pictures != null && m_searchResults.Pictures.Count > 0) {
                    m_searchControl.ShowSearchResults(m_searchResults, m_searchOptionsController.IsVisible);
                }
                else {
                    DestroySearchManager();
                    m_searchControl.ShowCurrentProviderMessage(m_providerType);
                }
            }
        }

        // Invite event

        private static void SearchControl_Invite() {
            // Shows the invite dialog with the saved real name, saves the name the dialog returns
            // and then disposes the dialog.
            var inviteController = new InviteController();
            inviteController.Show(AppSettings.General.RealName);

            AppSettings.General.RealName = inviteController.RealName;

            inviteController.Dispose();
        }

        // Browse event

        private void SearchControl_Browse() {
            // Lets the user pick a folder and searches it with the local provider. The current
            // options are reused when they are local options, so the dialog opens at the last
            // folder; otherwise new local options are made. On OK, the query is cleared, the
            // provider switches without searching, and the options are stored before one first
            // search runs. Any other dialog result does nothing.
            ProviderType localProvider = new ProviderType(typeof (LocalProvider));
            LocalSearchOptions searchOptions = m_searchOptionsController.SearchOptions as LocalSearchOptions ??
                                               new LocalSearchOptions();

            var folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = "Select folder to search picture from:";
            folderBrowserDialog.ShowNewFolderButton = false;
            folderBrowserDialog.SelectedPath = searchOptions.Folder;

            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK) {
                searchOptions.Query = null;
                searchOptions.Folder = folderBrowserDialog.SelectedPath;

                m_searchControl.Query = null;

                if (!m_providerType.Equals(localProvider)) {
                    SetProviderType(localProvider, false);
                }

                m_searchOptionsController.SearchOptions = searchOptions;
                Search(searchOptions, true);
            }
        }

        /// <summary>
        /// Searches dropped files or folders with the local provider. The dropped paths are split
        /// into existing folders and existing files; any other path is ignored.
        /// </summary>
        private void SearchControl_DataDropped(IDataObject data) {
            if (data == null || !data.GetDataPresent(DataFormats.FileDrop)) {
                return;
            }

            var dropPaths = data.GetData(DataFormats.FileDrop, true) as string[];
            if (dropPaths == null) {
                return;
            }

            var files = new List<string>();
            var directories = new List<string>();

            foreach (string dropPath in dropPaths) {
                if (Directory.Exists(dropPath)) {
                    directories.Add(dropPath);
                }
                else if (File.Exists(dropPath)) {
                    files.Add(dropPath);
                }
            }

            ProviderType localProvider = new ProviderType(typeof(LocalProvider));
            LocalSearchOptions searchOptions = m_searchOptionsController.SearchOptions as
                                               LocalSearchOptions;
            if (searchOptions == null) {
                searchOptions = new LocalSearchOptions();
                m_searchOptionsController.SearchOptions = searchOptions;
            }

            // A dropped folder takes priority over files: the first folder is searched with its
            // subfolders and an empty query. Otherwise, the first file's folder is searched
            // without subfolders, and the query lists the file names, as in "a.jpg | b.png". If
            // neither list has entries, the current local options are searched as they are.
            if (directories.Count > 0) {
                searchOptions.Query = null;
                searchOptions.Folder = directories[0];
                searchOptions.SearchSubfolders = true;
                 
                m_searchControl.Query = null;
            }
            else if (files.Count > 0) {
                searchOptions.Folder = Path.GetDirectoryName(files[0]);
                searchOptions.SearchSubfolders = false;
                
                // Each name is followed by " | ", and the final three-character separator is cut
                // off.
                string files2 = string.Empty;
                foreach (string file in files) {
                    files2 += Path.GetFileName(file) + " | ";
                }
                if (files2.EndsWith(" | ")) {
                    files2 = files2.Substring(0, files2.Length - 3);
                }
                searchOptions.Query = files2;

                m_searchControl.Search -= SearchControl_Search;
                m_searchControl.Query = files2;
                m_searchControl.Search += SearchControl_Search;
            }

            m_searchOptionsController.SearchOptions = searchOptions;

            if (!m_providerType.Equals(localProvider)) {
                SetProviderType(localProvider, false);
            }

            // The switch to the local provider happens before this search, so the search runs with
            // that provider.
            Search(searchOptions, true);

            m_searchOptionsController.SearchOptions = searchOptions;        // To make sure search path is updated
        }

        /// <summary>
        /// Reruns the search with the spelling suggestion in place of the query and shows it in the
        /// box. It does nothing when the suggestion has no text. The search runs while
        /// m_suggestionLock is held.
        /// </summary>
        private void SearchControl_DidYouMean() {
            ProviderSearchOptions options;

            lock (m_suggestionLock) {
                if (StringUtil.IsWhitespaceOrNullOrBlank(m_lastSuggestion.SpellingSuggestion)) {
                    return;
                }

                options = m_searchOptionsController.SearchOptions;
                options.Query = m_lastSuggestion.SpellingSuggestion;
                m_searchControl.Query = m_lastSuggestion.SpellingSuggestion;

                Search(options, true);
            }
        }

        /// <summary>
        /// Runs a search requested from the preview, which may be for another provider. The
        /// provider is switched without searching. The panel's current options are then combined
        /// with the preview's options through CopyIndependentOptions and stored before the search
        /// runs.
        /// </summary>
        private void PreviewController_Search(ProviderSearchOptions searchOptions, ProviderType providerType) {
            if (!m_providerType.Equals(providerType)) {
                SetProviderType(providerType, false);
            }

            searchOptions = m_searchOptionsController.SearchOptions.CopyIndependentOptions(searchOptions);
            m_searchOptionsController.SearchOptions = searchOptions;

            Search(searchOptions, true);
        }

        /// <summary>
        /// Closing from the control minimizes the window to the tray.
        /// </summary>
        private void SearchControl_Close() {
            m_window.MinimizeToTray();
        }

        private void SearchControl_OpenMenu() {
            m_window.IsMenuOpen = true;
            m_searchControl.IsMenuOpen = true;
        }

        /// <summary>
        /// Toggles between normal and maximized, switching the control's layout before the window
        /// state changes. A minimized window matches neither case and is left alone.
        /// </summary>
        private void SearchControl_ChangeState() {
            switch (m_window.WindowState) {
                case WindowState.Normal:
                    m_searchControl.MaximizeControl();
                    m_window.WindowState = WindowState.Maximized;
                    break;
                case WindowState.Maximized:
                    m_searchControl.FloatControl();
                    m_window.WindowState = WindowState.Normal;
                    break;
            }
        }

        private void SearchControl_Restore() {
            m_searchControl.FloatControl();
            m_window.WindowState = WindowState.Normal;
        }

        private void SearchControl_Minimize() {
            m_window.WindowState = WindowState.Minimized;
        }

        private void SearchControl_Maximize() {
            m_searchControl.MaximizeControl();
            m_window.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// Steps the preview back one picture. For search results, it starts one before the
        /// selected index and skips pictures that cannot be previewed. At -1 it moves to the
        /// previous page with the last-picture flag set, so SearchManager_ResultsFound previews
        /// that page's last picture; the flag is dropped if there is no previous page. For the
        /// lightbox, it moves the selection back one when that index exists.
        /// </summary>
        private void PreviewController_PreviousImage() {
            int index;

            if (m_lastPictureSelectedSource == PictureSelectedSource.Search) {
                if (m_searchResults == null || m_searchResults.Pictures == null || m_searchResults.Pictures.Count == 0) {
                    return;
                }

                index = m_searchControl.SelectedPictureIndex - 1;

                // A pending flag means the new page's edge picture was previewed by ResultsFound
                // but not selected. After a last-picture preview, the step lands on Count - 2.
                // After a first-picture preview, the step crosses the edge again with -1. A value
                // of -2 means nothing was selected: with 20 pictures, index -1 gives -2, which
                // becomes 19.
                if (m_showLastPictureInPreviewWhenSearchEnds) {
                    index = m_searchResults.Pictures.Count - 2;
                    m_showLastPictureInPreviewWhenSearchEnds = false;
                }
                else if (m_showFirstPictureInPreviewWhenSearchEnds) {
                    index = -1;
                    m_showFirstPictureInPreviewWhenSearchEnds = false;
                }
                else if (index == -2) {
                    index = m_searchResults.Pictures.Count - 1;
                }

                // Check wrapping and load page in wrapping mode

                while (index >= -1) {
                    // Walks backwards past pictures that cannot be previewed; reaching -1 means
                    // the page is used up. For example, from index 3 with pictures 2 to 0 still
                    // downloading, the walk reaches -1 and loads the previous page.
                    if (index == -1) {
                        m_showLastPictureInPreviewWhenSearchEnds = true;
                        m_showFirstPictureInPreviewWhenSearchEnds = false;

                        if (!MoveToPreviousPage()) {
                            m_showLastPictureInPreviewWhenSearchEnds = false;
                        }
                        return;
                    }

                    if (IsPictureValidToPreview(m_searchResults.Pictures[index])) {
                        break;
                    }

                    index--;                            // Let's continue seeking
                }

                // Selecting the picture on the control is what moves the preview; this method does
                // not call the preview itself.
                m_searchControl.SelectedPicture = m_searchResults.Pictures[index];
            }
            else if (m_lastPictureSelectedSource == PictureSelectedSource.Lightbox) {

                // Lightbox stepping neither wraps nor pages; it stops at the first picture.
                index = m_lightboxController.SelectedPictureIndex - 1;
                if (index < 0 || index >= m_lightboxController.PicturesCount) {
                    return;
                }

                m_lightboxController.SelectedPictureIndex = index;
            }
        }

        /// <summary>
        /// Mirror of the backward step: it starts one past the selected index and skips pictures
        /// that cannot be previewed. At Count it requests the next page with the first-picture flag
        /// set, and the flag is dropped if the page move fails. For the lightbox, it moves the
        /// selection forward while an index remains.
        /// </summary>
        private void PreviewController_NextImage() {
            int index;

            if (m_lastPictureSelectedSource == PictureSelectedSource.Search) {
                if (m_searchResults == null || m_searchResults.Pictures == null || m_searchResults.Pictures.Count == 0) {
                    return;
                }

                index = m_searchControl.SelectedPictureIndex + 1;

                // On the last picture with no more results there is nowhere to go. For example,
                // with 20 pictures, selected index 19 gives 20 and the method returns here.
                if (index == m_searchResults.Pictures.Count && !m_searchResults.MoreResultsAvailable) {
                    return;
                }

                // After an edge preview of the new page's first picture, the next step is index 1.
                // After a last-picture preview, the next step crosses the edge again.
                if (m_showFirstPictureInPreviewWhenSearchEnds) {
                    index = 1;
                    m_showFirstPictureInPreviewWhenSearchEnds = false;
                }
                else if (m_showLastPictureInPreviewWhenSearchEnds) {
                    index = m_searchResults.Pictures.Count;
                    m_showLastPictureInPreviewWhenSearchEnds = false;
                }
                
                // Check wrapping and load page in wrapping mode

                while (index <= m_searchResults.Pictures.Count) {
                    // Reaching Count means the page is used up. For example, from index 17 of 20
                    // with pictures 18 and 19 still downloading, the walk reaches 20 and loads the
                    // next page.
                    if (index == m_searchResults.Pictures.Count) {
                        m_showFirstPictureInPreviewWhenSearchEnds = true;
                        m_showLastPictureInPreviewWhenSearchEnds = false;

                        if (!MoveToNextPage()) {
                            m_showFirstPictureInPreviewWhenSearchEnds = false;
                        }
                        return;
                    }

                    if (IsPictureValidToPreview(m_searchResults.Pictures[index])) {
                        break;
                    }

                    index++;                            // Let's continue seeking
                }

                // As in the backward step, selecting the picture on the control drives the
                // preview.
                m_searchControl.SelectedPicture = m_searchResults.Pictures[index];
            }
            else if (m_lastPictureSelectedSource == PictureSelectedSource.Lightbox) {

                // Lightbox stepping stops at its last picture.
                index = m_lightboxController.SelectedPictureIndex + 1;
                if (index >= m_lightboxController.PicturesCount) {
                    return;
                }

                m_lightboxController.SelectedPictureIndex = index;
            }
        }

        // Incoming events from preview controller

        private void PreviewController_ResetImageSelection() {
            // Closing the preview clears the selection in both the results and the lightbox.
            m_searchControl.SelectedPicture = null;
            m_lightboxController.SelectedPicture = null;
        }

        // Incoming events from providers routines

        private void ProvidersMenuController_ProviderChanged(ProviderType providerType) {
            SetProviderType(providerType, true);
        }

        private void ProvidersMenuController_MenuClosed() {
            m_searchControl.IsProvidersMenuOpen = false;
        }

        /// <summary>
        /// Picking an entry in the history menu restores that manager's search, in the same way as
        /// Back and Forward.
        /// </summary>
        private void SearchHistoryMenuController_SearchManagerChanged(SearchManager searchManager) {
            SearchHistory(SearchHistoryManager.GetSpecificItem(searchManager));
        }

        private void SearchHistoryMenuController_MenuClosed() {
            m_searchControl.IsSearchHistoryMenuOpen = false;
        }

        // Incoming Events from window

        private void Window_MenuClosed() {
            m_searchControl.IsMenuOpen = false;
        }

        /// <summary>
        /// Loss of focus is passed on to the control.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e) {
            m_searchControl.Deactivate();
        }

        /// <summary>
        /// When the options or the lightbox has its own window, activation alternates through
        /// m_activate. The first activation brings the lightbox and options forward and then
        /// activates the main window again, with their Activated handlers detached. The next
        /// activation, such as one caused by that call, takes the else branch: it activates the
        /// control and resets the flag. Without external windows, the control is activated
        /// directly.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e) {
            if (m_searchOptionsController.IsExternalWindowVisible || m_lightboxController.IsExternalWindowVisible) {
                lock (m_activatedLock) {
                    if (m_activate) {
                        m_activate = false;
                        m_lightboxController.Activated -= LightboxController_Activated;
                        m_searchOptionsController.Activated -= SearchOptionsController_Activated;
                        m_lightboxController.Activate();
                        m_searchOptionsController.Activate();
                        m_window.Activate();
                        m_lightboxController.Activated += LightboxController_Activated;
                        m_searchOptionsController.Activated += SearchOptionsController_Activated;
                    }
                    else {
                        m_searchControl.Activate();
                        m_activate = true;
                    }
                }
            }
            else {
                m_searchControl.Activate();
            }
        }

        /// <summary>
        /// Runs before the window's state changes, so the control's layout is set first. Normal
        /// chooses the docked or the floating layout, and maximized chooses the full layout.
        /// Minimizing changes nothing here.
        /// </summary>
        private void Window_StateChanging(WindowState windowState) {
            switch (windowState) {
                case WindowState.Normal:
                    if (m_window.IsDocked) {
                        m_searchControl.DockControl(m_window.DockingPosition);
                    }
                    else {
                        m_searchControl.FloatControl();
                    }
                    break;
                case WindowState.Maximized:
                    m_searchControl.MaximizeControl();
                    break;
            }
        }

        /// <summary>
        /// Chooses the layout again after the state has changed. Returning to normal docks the
        /// control when the window is docked, or when it was docked before it was minimized or
        /// maximized, and floats it otherwise. The options and lightbox are then placed against the
        /// window and leave maximized mode. Maximizing puts all three into maximized mode.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e) {
            switch (m_window.WindowState) {
                case WindowState.Normal:
                    if (m_window.IsDocked ||
                        (m_window.PreviousWindowState == WindowState.Minimized && m_window.DockState.IsDockedPreMin)) {
                        m_searchControl.DockControl(m_window.DockingPosition);
                    }
                    else if (m_window.PreviousWindowState == WindowState.Maximized && m_window.DockState.IsDockedPreMax) {
                        m_searchControl.DockControl(m_window.DockingPosition);
                    }
                    else {
                        m_searchControl.FloatControl();
                    }
                    m_searchOptionsController.ParentWindowSizeDockLocationChanged(m_window.Left, m_window.Top,
                                                                                  m_window.Width, m_window.Height,
                                                                                  m_window.IsDocked,
                                                                                  m_window.DockingPosition);
                    m_searchOptionsController.IsMaximized = false;
                    m_lightboxController.ParentWindowSizeDockLocationChanged(m_window.Left, m_window.Top,
                                                                                  m_window.Width, m_window.Height,
                                                                                  m_window.IsDocked,
                                                                                  m_window.DockingPosition);
                    m_lightboxController.IsMaximized = false;
                    break;
                case WindowState.Maximized:
                    m_searchControl.MaximizeControl();
                    m_searchOptionsController.IsMaximized = true;
                    m_lightboxController.IsMaximized = true;
                    break;
            }
        }

        /// <summary>
        /// On a new dock position, the control changes its layout. An external options window is
        /// moved along with the window, and a visible lightbox is hidden; otherwise an external
        /// lightbox is moved.
        /// </summary>
        private void Window_DockChanged(DockingPosition dockingPosition) {
            m_searchControl.DockControl(dockingPosition);
            if (m_searchOptionsController.IsExternalWindowVisible) {
                m_searchOptionsController.ParentWindowSizeDockLocationChanged(m_window.Left, m_window.Top,
                                                                              m_window.Width, m_window.Height,
                                                                              m_window.IsDocked,
                                                                              m_window.DockingPosition);
                if (m_lightboxController.IsVisible) {
                    m_lightboxController.Hide();
                }
            }
            else if (m_lightboxController.IsExternalWindowVisible) {
                m_lightboxController.ParentWindowSizeDockLocationChanged(m_window.Left, m_window.Top,
                                                                              m_window.Width, m_window.Height,
                                                                              m_window.IsDocked,
                                                                              m_window.DockingPosition);
            }
        }

        /// <summary>
        /// Moving between dock positions changes only the control's layout.
        /// </summary>
        private void Window_MoveDockChanged(DockingPosition dockingPosition) {
            m_searchControl.DockControl(dockingPosition);
        }

        /// <summary>
        /// Both the window's Exit event and its Closed event raise this controller's Exit event, if
        /// it has listeners.
        /// </summary>
        private void Window_Exit() {
            if (Exit != null) {
                Exit();
            }
        }

        private void Window_Closed(object sender, EventArgs e) {
            if (Exit != null) {
                Exit();
            }
        }

        /// <summary>
        /// The main window's auto-hide showing and hiding is passed to both side panels.
        /// </summary>
        private void Window_AutoHideShow() {
            m_searchOptionsController.AutoHideShow();
            m_lightboxController.AutoHideShow();
        }

        private void Window_AutoHideHide() {
            m_searchOptionsController.AutoHideHide();
            m_lightboxController.AutoHideHide();
        }

        /// <summary>
        /// External options and lightbox windows follow the main window as it moves;
        /// Window_SizeChanged does the same on resize.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e) {
            if (m_searchOptionsController.IsExternalWindowVisible) {
                m_searchOptionsController.ParentWindowSizeDockLocationChanged(m_window.Left, m_window.Top,
                                                                              m_window.Width, m_window.Height,
                                                                              m_window.IsDocked,
                                                                              m_window.DockingPosition);
            }
            if (m_lightboxController.IsExternalWindowVisible) {
                m_lightboxController.ParentWindowSizeDockLocationChanged(m_window.Left, m_window.Top,
                                                                              m_window.Width, m_window.Height,
                                                                              m_window.IsDocked,
                                                                              m_window.DockingPosition);
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (m_searchOptionsController.IsExternalWindowVisible) {
                m_searchOptionsController.ParentWindowSizeDockLocationChanged(m_window.Left, m_window.Top,
                                                                              m_window.Width, m_window.Height,
                                                                              m_window.IsDocked,
                                                                              m_window.DockingPosition);
            }
            if (m_lightboxController.IsExternalWindowVisible) {
                m_lightboxController.ParentWindowSizeDockLocationChanged(m_window.Left, m_window.Top,
                                                                              m_window.Width, m_window.Height,
                                                                              m_window.IsDocked,
                                                                              m_window.DockingPosition);
            }
        }

        /// <summary>
        /// Only panels shown in their own window follow the main window's topmost state.
        /// ShowLightbox and ShowSearchOptions copy that state when a panel opens.
        /// </summary>
        private void Window_TopmostChanged(bool topmost) {
            if (m_searchOptionsController.IsExternalWindowVisible) {
                m_searchOptionsController.Topmost = topmost;
            }
            if (m_lightboxController.IsExternalWindowVisible) {
                m_lightboxController.Topmost = topmost;
            }
        }

        // Incoming Events from search options controller

        private void SearchOptionsController_Search() {
            // The options panel's search reruns the box's query with the panel's options as a
            // first search.
            ProviderSearchOptions options = m_searchOptionsController.SearchOptions;
            options.Query = m_searchControl.Query;
            Search(options, true);
        }

        /// <summary>
        /// While the pointer is over the options panel, the main window's auto-hide is suspended;
        /// it is released here when the pointer leaves.
        /// </summary>
        private void SearchOptionsController_MouseLeave() {
            if (m_window.IsAutoHide) {
                m_window.IsAutoHideSuspended = false;
            }
        }

        private void SearchOptionsController_MouseEnter() {
            if (m_window.IsAutoHide) {
                m_window.IsAutoHideSuspended = true;
            }
        }

        /// <summary>
        /// One-shot handler, the counterpart of LightboxController_HideComplete: it unhooks itself,
        /// then opens the lightbox.
        /// </summary>
        private void SearchOptionsController_HideComplete() {
            m_searchOptionsController.HideComplete -= SearchOptionsController_HideComplete;
            ShowLightbox();
        }

        /// <summary>
        /// Same activation chain as LightboxController_Activated, but ending on the options panel,
        /// so that panel is activated last.
        /// </summary>
        private void SearchOptionsController_Activated() {
            lock (m_activatedLock) {
                m_window.Activated -= Window_Activated;
                m_lightboxController.Activated -= LightboxController_Activated;
                m_searchOptionsController.Activated -= SearchOptionsController_Activated;

                m_window.Activate();
                m_lightboxController.Activate();
                m_searchOptionsController.Activate();

                m_window.Activated += Window_Activated;
                m_lightboxController.Activated += LightboxController_Activated;
                m_searchOptionsController.Activated += SearchOptionsController_Activated;
            }
        }

        private void SearchOptionsController_IsOpenChanged(bool isOpen) {
            m_searchControl.IsSearchOptionsOpen = isOpen;
        }

        // LightboxController

        private void LightboxController_MouseLeave() {
            // reactivate autohide
            if (m_window.IsAutoHide) {
                m_window.IsAutoHideSuspended = false;
            }
        }

        private void LightboxController_MouseEnter() {
            // stop autohide
            if (m_window.IsAutoHide) {
                m_window.IsAutoHideSuspended = true;
            }
        }

        /// <summary>
        /// The lightbox opens at once unless the window is docked with the options visible. In that
        /// case the options hide first, and SearchOptionsController_HideComplete opens the
        /// lightbox.
        /// </summary>
        private void SearchControl_Lightbox() {
            if (m_window.IsDocked && m_searchOptionsController.IsVisible) {
                m_searchOptionsController.HideComplete += SearchOptionsController_HideComplete;
                m_searchOptionsController.Hide();
            }
            else {
                ShowLightbox();
            }
        }

        /// <summary>
        /// Receives events only while the constructor found the setting on. The first time a
        /// picture is added (state true), the listener is removed and the setting is cleared. The
        /// lightbox then opens the same way as from the lightbox button.
        /// </summary>
        private void LightboxManager_StateChanged(string previewUrl, bool state) {
            if (state) {
                LightboxManager.StateChanged -= LightboxManager_StateChanged;
                AppSettings.Search.OpenLightboxWhenPictureAdded = false;

                if (m_window.IsDocked && m_searchOptionsController.IsVisible) {
                    m_searchOptionsController.HideComplete += SearchOptionsController_HideComplete;
                    m_searchOptionsController.Hide();
                }
                else {
                    ShowLightbox();
                }
            }
        }

        // Private enums

        private enum PictureSelectedSource {
            /// <summary>
            /// Search stands for the results list and Lightbox for the lightbox list; the preview's
            /// next and previous steps branch on this value.
            /// </summary>
            Search,
            Lightbox
        }
    }
}
