/*
 * Drives application startup, account sign-in and shutdown. Run shows an optional splash and
 * starts LoadSettingsAsync on a background thread, which loads six stores in parallel and waits
 * for all six before ContinueRun moves to the GUI thread to show the SearchController. ContinueRun
 * then starts AsyncStart on its own thread for proxy, credentials, provider patterns and update
 * checks, which ends by starting the housekeeping loop. The m_shutdownInvoked event is shared:
 * Shutdown sets it, which ends housekeeping and cuts short any retry wait in the sign-in and
 * sign-up handlers. Sign-in and sign-up results call back into each other through their
 * ActionCompleted events.
 */
using System;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Media.Animation;
using Galvitix.Core.Cache;
using Galvitix.Core.Client.Windows;
using Galvitix.Core.Controllers.Controls;
using Galvitix.Core.Favorites;
using Galvitix.Core.Lightbox;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.Crestock;
using Galvitix.Core.Providers.Google;
using Galvitix.Core.Search;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Utils;
using Galvitix.Core.Web;
using Galvitix.Core.Web.WebService;
using Galvitix.Core.Web.WebService.Account;
using Galvitix.Core.Web.WebService.ProvidersInfo;

namespace Galvitix.Core.Controllers {
    public class ApplicationController {
        private const int HOUSE_KEEPING_TIMEOUT = 5 * 60 * 1000; // 5 minutes
        /// <summary>
        /// Delay before retrying sign-in or sign-up when the service is unavailable; the wait ends
        /// early if shutdown is invoked.
        /// </summary>
        private const int WEBSERVICE_WAIT_PERIOD = 60 * 1000; // 60 seconds
        /// <summary>
        /// Serialises Shutdown, which can be reached from the explicit call and from both AppDomain
        /// events.
        /// </summary>
        private readonly object m_lock = new object();

        private readonly Web.WebService.Account.SignIn m_signIn = new Web.WebService.Account.SignIn();
        private readonly SignUpGeneric m_signUpGeneric = new SignUpGeneric();
        private readonly System.Windows.Threading.DispatcherTimer m_splashTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Set once, at the end of Shutdown; the other threads wait on it as a sleep that shutdown
        /// can interrupt.
        /// </summary>
        private readonly ManualResetEvent m_shutdownInvoked = new ManualResetEvent(false);
        /// <summary>
        /// Each of the six loaded events is set by its own loader, and LoadSettingsAsync waits on
        /// all of them.
        /// </summary>
        private readonly ManualResetEvent m_appSettingsLoaded = new ManualResetEvent(false);
        private readonly ManualResetEvent m_favoritesLoaded = new ManualResetEvent(false);
        private readonly ManualResetEvent m_lightboxLoaded = new ManualResetEvent(false);
        private readonly ManualResetEvent m_keywordHistoryLoaded = new ManualResetEvent(false);
        private readonly ManualResetEvent m_previewCacheLoaded = new ManualResetEvent(false);
        private readonly ManualResetEvent m_thumbnailCacheLoaded = new ManualResetEvent(false);

        /// <summary>
        /// Generated credentials are kept here between SignUpGeneric and its completion handler,
        /// which copies them into the settings only when sign-up succeeds.
        /// </summary>
        private string m_userName;
        private string m_password;
        /// <summary>
        /// Checked both outside and inside the lock, so repeated calls return at once and the body
        /// runs at most once.
        /// </summary>
        private bool m_shutdownPerformed;
        private SearchController m_searchController;
        private SplashScreenController m_splashController;


        /// <summary>
        /// The ProcessExit and DomainUnload handlers make settings get saved even when the app ends
        /// without an explicit Shutdown. A user sign-out reported by WebServiceStatus starts a
        /// fresh sign-in.
        /// </summary>
        public ApplicationController() {
            m_signIn.ActionCompleted += SignIn_ActionCompleted;
            m_signUpGeneric.ActionCompleted += SignUpGeneric_ActionCompleted;

            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
            AppDomain.CurrentDomain.DomainUnload += CurrentDomain_DomainUnload;
            WebServiceStatus.UserSignedOut += WebService_UserSignedOut;
        }

        /// <summary>
        /// When isStartUp is true no splash is created, and the progress setter then does nothing.
        /// Run returns as soon as loading has started; the UI appears later from ContinueRun.
        /// </summary>
        public void Run(bool isLocal, string userName, string password, bool isStartUp, bool update, bool? isDocked) {
            // Without .NET 3.5 SP1 the Exit event is raised and nothing else starts.
            if (!NetFrameworkUtil.IsNet35Sp1) {
                if (Log.Fatal()) Log.Fatal("Exiting app because .net 3.5 sp1 wasn't found");
                if (Exit != null) Exit();
                return;
            }

            if (!isStartUp) {
                m_splashController = new SplashScreenController();
                m_splashController.Show();
                SplashScreenProgress = 10;
            }

            WebServiceStatus.IsLocal = isLocal;

            // The arguments are passed as an object array in the order of the Action's type
            // parameters, which must match LoadSettingsAsync's parameter list.
            AsyncHelper.FireAndForget(new Utils.Action<bool, bool, string, string, bool?>(LoadSettingsAsync),
                                      new object[] {isStartUp, update, userName, password, isDocked});

            // Each 100 ms tick adds 2 percent, so progress climbs from 10 while loading runs;
            // after 2 seconds, 20 ticks give 50. ContinueRun stops the timer.
            m_splashTimer.Interval = TimeSpan.FromMilliseconds(100);
            m_splashTimer.Tick += m_splashTimer_Tick;
            m_splashTimer.Start();
        }

        /// <summary>
        /// Reads as 0 when there is no splash. When InvokeProperty returns true the setter stops
        /// there, so the controller is only set in the call where it returns false.
        /// </summary>
        private double SplashScreenProgress {
            get {
                if (m_splashController == null) return 0;

                return m_splashController.ProgressPercentage;
            }

            set {
                if (m_splashController == null) return;

                if (GuiDispatcherUtil.InvokeProperty(this, "SplashScreenProgress", value)) return;

                m_splashController.ProgressPercentage = value;
            }
        }

        /// <summary>
        /// Runs on a background thread, so blocking on the six events does not freeze the GUI.
        /// </summary>
        private void LoadSettingsAsync(bool isStartUp, bool update, string userName, string password, bool? isDocked) {
            WaitHandle[] waitHandles = { m_appSettingsLoaded, m_favoritesLoaded, m_lightboxLoaded, m_keywordHistoryLoaded, m_previewCacheLoaded, m_thumbnailCacheLoaded };

            if (Log.Notice()) Log.Notice("Starting async settings loading");

            AsyncHelper.FireAndForget(new System.Action(LoadAppSettings));
            AsyncHelper.FireAndForget(new System.Action(LoadFavorites));
            AsyncHelper.FireAndForget(new System.Action(LoadLightbox));
            AsyncHelper.FireAndForget(new System.Action(LoadKeywordHistory));
            AsyncHelper.FireAndForget(new System.Action(LoadPreviewCache));
            AsyncHelper.FireAndForget(new System.Action(LoadThumbnailCache));

            // WaitAll has no timeout: ContinueRun runs only after every loader has set its event.
            WaitHandle.WaitAll(waitHandles);

            if (Log.Notice()) Log.Notice("Finished async settings loading");

            ContinueRun(isStartUp, update, userName, password, isDocked);
        }

        /// <summary>
        /// Each loader loads one store and then sets its event as its last step, so the waiter
        /// proceeds only after the load has returned.
        /// </summary>
        private void LoadAppSettings() {
            if (Log.Debug()) Log.Debug("Loading AppSettings");

            AppSettings.Load();

            if (Log.Debug()) Log.Debug("Finished loading AppSettings");

            m_appSettingsLoaded.Set();
        }

        private void LoadFavorites() {
            if (Log.Debug()) Log.Debug("Loading Favorites");

            FavoritesManager.Load();

            if (Log.Debug()) Log.Debug("Finished loading Favorites");

            m_favoritesLoaded.Set();
        }

        private void LoadLightbox() {
            if (Log.Debug()) Log.Debug("Loading Lightbox");

            LightboxManager.Load();

            if (Log.Debug()) Log.Debug("Finished loading Lightbox");

            m_lightboxLoaded.Set();
        }

        private void LoadKeywordHistory() {
            if (Log.Debug()) Log.Debug("Loading Keyword History");

            KeywordHistoryManager.Load();

            if (Log.Debug()) Log.Debug("Finished loading Keyword History");

            m_keywordHistoryLoaded.Set();
        }

        /// <summary>
        /// The preview and thumbnail caches come from CacheFactory by type; Shutdown fetches them
        /// the same way to save their settings.
        /// </summary>
        private void LoadPreviewCache() {
            if (Log.Debug()) Log.Debug("Loading Preview Cache");

            CacheFactory.GetInstance(CacheType.Preview).Initialize();

            if (Log.Debug()) Log.Debug("Finished loading Preview Cache");

            m_previewCacheLoaded.Set();
        }

        private void LoadThumbnailCache() {
            if (Log.Debug()) Log.Debug("Loading Thumbnail Cache");

            CacheFactory.GetInstance(CacheType.Thumbnail).Initialize();

            if (Log.Debug()) Log.Debug("Finished loading Thumbnail Cache");

            m_thumbnailCacheLoaded.Set();
        }

        /// <summary>
        /// Called first from the loading thread. When InvokeMethod returns true the body is skipped
        /// here and runs only where InvokeMethod returns false.
        /// </summary>
        private void ContinueRun(bool isStartUp, bool update, string userName, string password, bool? isDocked) {
            if (GuiDispatcherUtil.InvokeMethod(new Utils.Action<bool, bool, string, string, bool?>(ContinueRun), new object[] { isStartUp, update, userName, password, isDocked })) return;

            // The timer is stopped and unhooked before progress is set to 100, so a late tick
            // cannot change it.
            m_splashTimer.Stop();
            m_splashTimer.Tick -= m_splashTimer_Tick;

            // A docking choice passed to Run overrides the stored setting; null keeps it.
            // AppSettings has already loaded at this point, so the change is not overwritten.
            if (isDocked.HasValue) AppSettings.Search.IsDocked = isDocked.Value;

            SplashScreenProgress = 100;

            m_searchController = new SearchController();
            m_searchController.Exit += SearchController_Exit;
            m_searchController.Show(isStartUp);

            // The splash is hidden only after the search window has been shown.
            if (m_splashController != null) m_splashController.Hide();

            // Network work is moved off the GUI thread; AsyncStart reads update, userName and
            // password by position in this array.
            Thread thread = new Thread(AsyncStart);
            thread.Name = "AsyncStart";

            thread.Start(new object[] {update, userName, password});
        }

        /// <summary>
        /// WaitOne returns false on each 5 minute timeout (300 seconds in the log), triggering a GC
        /// and a save of settings, favorites and lightbox; once Shutdown sets the event it returns
        /// true and the thread ends.
        /// </summary>
        private void ApplicationHouseKeeping() {
            while (m_shutdownInvoked.WaitOne(HOUSE_KEEPING_TIMEOUT) == false) {
                if (Log.Debug()) Log.Debug("Performing Application HouseKeeping. Next run in {0} secs", TimeSpan.FromMilliseconds(HOUSE_KEEPING_TIMEOUT).TotalSeconds);

                GcUtil.Gc();
                AppSettings.Save();
                FavoritesManager.Save();
                LightboxManager.Save();
            }
        }

        /// <summary>
        /// Creates random credentials and keeps them in fields, because the completion handler
        /// needs them to persist on success.
        /// </summary>
        private void SignUpGeneric() {
            m_userName = GUIDUtil.CreateGUIDWithoutHyphensAndFirstCharLetter();
            m_password = GUIDUtil.CreateGUIDWithoutHyphensAndFirstCharLetter();

            m_signUpGeneric.UserName = m_userName;
            m_signUpGeneric.Password = m_password;
            m_signUpGeneric.ExecuteAsync();
        }

        /// <summary>
        /// When the argument array is missing or shorter than three, update stays true and both
        /// credentials stay null.
        /// </summary>
        private void AsyncStart(object param) {
            object[] args = param as object[];
            bool update = true;
            string userName = null;
            string password = null;

            if ((args != null) && (args.Length > 2)) {
                if (args[0] != null) update = (bool)args[0];
                if (args[1] != null) userName = args[1].ToString();
                if (args[2] != null) password = args[2].ToString();
            }


            WebUtil.SetDefaultWebProxy();
            // Lowers the default desired frame rate of WPF animations to 30 for every
            // DependencyObject type.
            Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata { DefaultValue = 30 });            

            // Credentials passed to Run replace the stored ones only when both are non-blank.
            if (!StringUtil.IsWhitespaceOrNullOrBlank(userName) && !StringUtil.IsWhitespaceOrNullOrBlank(password)) {
                AppSettings.General.UserName = userName;
                AppSettings.General.Password = password;
            }

            // If either stored credential is blank, a generic account is created and its
            // completion handler signs in; otherwise sign-in starts directly.
            if (StringUtil.IsWhitespaceOrNullOrBlank(AppSettings.General.UserName) || StringUtil.IsWhitespaceOrNullOrBlank(AppSettings.General.Password)) {
                SignUpGeneric();
            } else {
                m_signIn.ExecuteAsync();
            }

            GetProvidersInfo getProvidersInfo = new GetProvidersInfo();
            // This call is synchronous; its patterns configure the Google and Crestock providers
            // before update checking starts.
            WebServiceGetProvidersInfoResponse providersInfo = getProvidersInfo.GetProvidersInfoNow();
            GoogleProvider.Initialize(providersInfo.GoogleImageRegex, providersInfo.GoogleLastResultRegex, providersInfo.GoogleTotalResultsRegex, providersInfo.GoogleDidYouMeanRegex, providersInfo.GoogleRelatedSearchRegex, providersInfo.GoogleRelatedSearchesRegex);
            CrestockProvider.Initialize(providersInfo.CrestockImageRegex, providersInfo.CrestockTotalResultsRegex);

            // The stored date is midnight while now carries a time of day, so a stored date of
            // tomorrow gives Days 0 and triggers a check. A date 2 to 7 days ahead skips the
            // check; a past date or one more than 7 days ahead is reset to 7 days from now and
            // checked.
            if (update && AppSettings.General.AutoDownloadUpdate) {
                // Check for an update if not done in the last 7 days
                bool checkUpdates = true;
                DateTime currentDate = DateTime.Now;
                DateTime nextDate = currentDate.AddDays(7);
                string strNextDate = string.Format("{0}", nextDate.ToString("yyyyMMdd"));
                string nextCheckUpdate = AppSettings.General.NextCheckUpdate;

                // On the first run the next date is stored but checkUpdates stays true, so an
                // update check still happens.
                if (nextCheckUpdate == null) {
                    AppSettings.General.NextCheckUpdate = strNextDate;
                } else {
                    try {
                        string format = "yyyyMMdd";
                        DateTime dt;

                        if (DateTime.TryParseExact(nextCheckUpdate, format, null, System.Globalization.DateTimeStyles.None, out dt)) {
                            TimeSpan timeSpan = dt - currentDate;

                            if ((timeSpan.Days <= 0) || (timeSpan.Days > 7)) {
                                AppSettings.General.NextCheckUpdate = strNextDate;
                            } else {
                                checkUpdates = false;
                            }
                        } else {
                            AppSettings.General.NextCheckUpdate = strNextDate;
                        }
                    } catch {
                        AppSettings.General.NextCheckUpdate = strNextDate;
                    }
                }

                if (checkUpdates) {
                    // Vista users without admin rights only get the check with false; everyone
                    // else gets the full update.
                    if (VistaUtil.IsVista && !VistaUtil.IsUserAdmin) {
                        AutoUpdater.CheckForUpdatesAsync(false);
                    } else {
                        AutoUpdater.UpdateAsync();
                    }
                }
            } else {
                // Runs when no update was requested or auto-download is off. The yyyyMMdd strings
                // sort in date order, so once today passes the stored date, auto-download is
                // switched back on and the next date moves 120 days ahead.
                DateTime datLastUpdate = DateTime.Now;
                DateTime nexLastUpdate = datLastUpdate.AddDays(120);
                string strNextLastUpdate = string.Format("{0}", nexLastUpdate.ToString("yyyyMMdd"));
                string strLastDate = string.Format("{0}", DateTime.Now.ToString("yyyyMMdd"));
                string registeredLastUpdate = AppSettings.General.LastUpdate;

                if (registeredLastUpdate == null) {
                    AppSettings.General.LastUpdate = strNextLastUpdate;
                } else {
                    int intResult = strLastDate.CompareTo(registeredLastUpdate);

                    if (intResult > 0) {
                        AppSettings.General.LastUpdate = strNextLastUpdate;
                        AppSettings.General.AutoDownloadUpdate = true;
                    }
                }

                if (Log.Warn()) Log.Warn("Skipping AutoUpdater because the '-update' switch wasn't passed to application, or user chose not to install updates automatically");
            }

            if (Log.Debug()) Log.Debug("Starting Application HouseKeeping");

            // Housekeeping starts only after the network and update steps above have finished.
            new Thread(ApplicationHouseKeeping) { Name = "ApplicationHouseKeeping" }.Start();
        }

        /// <summary>
        /// Order matters: the search controller shuts down first, the window state is normalised
        /// before AppSettings.Save writes it, and the event is set last.
        /// </summary>
        public void Shutdown() {
            if (m_shutdownPerformed) return;

            lock (m_lock) {
                if (m_shutdownPerformed) return;

                if (Log.Notice()) Log.Notice("Performing Application Shutdown");

                if (m_searchController != null) {
                    m_searchController.Shutdown();
                }

                // A minimised window is stored as Normal, and its docked flag comes back from
                // IsDockedPreMin, so the next start is not minimised.
                if (AppSettings.Search.DockState.WindowState == WindowState.Minimized) {
                    AppSettings.Search.DockState.WindowState = WindowState.Normal;

                    if (AppSettings.Search.DockState.IsDockedPreMin) AppSettings.Search.IsDocked = true;
                }

                AutoUpdater.Shutdown();
                Thumbnail.Shutdown();
                CacheManager.Shutdown();
                FavoritesManager.Save();
                LightboxManager.Save();                
                KeywordHistoryManager.Shutdown();
                Web.WebService.WebService.Shutdown();

                AppSettings.Save();
                CacheFactory.GetInstance(CacheType.Preview).SaveSettings();
                CacheFactory.GetInstance(CacheType.Thumbnail).SaveSettings();

                // Setting the event after every save means housekeeping and pending retries stop
                // only once shutdown's writes are done.
                m_shutdownPerformed = true;
                m_shutdownInvoked.Set();
            }
        }

        /// <summary>
        /// Goes through the property, so each tick is marshalled to the GUI thread.
        /// </summary>
        private void m_splashTimer_Tick(object sender, EventArgs e) {
            SplashScreenProgress += 2;
        }

        /// <summary>
        /// Invalid credentials start a new generic account. An unavailable service makes this
        /// handler block for 60 seconds, then retry unless shutdown happened meanwhile. Other error
        /// codes lead to no further attempt.
        /// </summary>
        private void SignIn_ActionCompleted(WebServiceResponse response) {
            if (response.Success) return;

            if ((response.ErrorCode == ErrorCode.UserNameInvalid) || (response.ErrorCode == ErrorCode.PasswordInvalid)) {
                if (Log.Fatal()) Log.Fatal("Invalid user name or password, creating a new user with different credentials!");
                SignUpGeneric();
                return;
            }

            if (response.ErrorCode == ErrorCode.ServiceUnavailable) {
                if (Log.Warn()) Log.Warn("Couldn't log in because service is unavailable, so going to sleep for {0} seconds and then trying again", TimeSpan.FromMilliseconds(WEBSERVICE_WAIT_PERIOD).TotalSeconds);
                if (m_shutdownInvoked.WaitOne(WEBSERVICE_WAIT_PERIOD)) return;

                m_signIn.ExecuteAsync();
            }
        }

        /// <summary>
        /// On success the generated credentials are saved at once and then used to sign in. When
        /// the service is unavailable, sign-up is retried after the wait with freshly generated
        /// credentials.
        /// </summary>
        private void SignUpGeneric_ActionCompleted(WebServiceResponse response) {
            if (response.Success) {
                AppSettings.General.UserName = m_userName;
                AppSettings.General.Password = m_password;
                AppSettings.Save();

                m_signIn.ExecuteAsync();

                return;
            }

            if (response.ErrorCode == ErrorCode.ServiceUnavailable) {
                if (Log.Warn()) Log.Warn("Couldn't sign up because service is unavailable, so going to sleep for {0} seconds and then trying again", TimeSpan.FromMilliseconds(WEBSERVICE_WAIT_PERIOD).TotalSeconds);
                if (m_shutdownInvoked.WaitOne(WEBSERVICE_WAIT_PERIOD)) return;

                SignUpGeneric();
            }
        }

        /// <summary>
        /// Signs in again with the stored credentials.
        /// </summary>
        private void WebService_UserSignedOut() {
            m_signIn.ExecuteAsync();
        }

        private void SearchController_Exit() {
            if (Exit != null) Exit();
        }

        private void CurrentDomain_ProcessExit(object sender, EventArgs e) {
            Shutdown();
        }

        /// <summary>
        /// Both AppDomain handlers call Shutdown; its flag and lock ensure the work runs only once.
        /// </summary>
        private void CurrentDomain_DomainUnload(object sender, EventArgs e) {
            Shutdown();
        }


        /// <summary>
        /// Raised when the .NET check fails or the search controller exits, on whatever thread
        /// raised it.
        /// </summary>
        public event System.Action Exit;
    }
}
