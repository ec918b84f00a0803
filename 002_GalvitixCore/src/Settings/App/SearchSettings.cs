namespace Galvitix.Core.Settings.App
{
    #region Using Directives

    using Providers;
    using Serialization;
    using Client.Windows.Docking;
    using Providers.All;

    #endregion Using Directives

    /// <summary>
    /// Contains all relevant search settings.
    /// </summary>
    public class SearchSettings
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the provider type.
        /// </summary>
        /// <value>
        /// The provider type.
        /// </value>
        public ProviderType ProviderType { get; set; }

        /// <summary>
        /// Gets or sets the search options.
        /// </summary>
        /// <value>
        /// The search options.
        /// </value>
        public SerializableDictionary<ProviderType, ProviderSearchOptions> SearchOptions { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [open lightbox when picture added].
        /// </summary>
        /// <value>
        /// <c>true</c> if [open lightbox when picture added]; otherwise, <c>false</c>.
        /// </value>
        public bool OpenLightboxWhenPictureAdded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is docked.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is docked; otherwise, <c>false</c>.
        /// </value>
        public bool IsDocked { get; set; }

        /// <summary>
        /// Gets or sets the state of the dock.
        /// </summary>
        /// <value>
        /// The state of the dock.
        /// </value>
        public DockableWindowState DockState { get; set; }

        /// <summary>
        /// Gets or sets the state of the float.
        /// </summary>
        /// <value>
        /// The state of the float.
        /// </value>
        public FloatingWindowState FloatState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show galvitix is still running message].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show galvitix is still running message]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowGalvitixIsStillRunningMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the welcome message is shown on startup.
        /// </summary>
        /// <value>
        /// <c>true</c> if the welcome message is shown on startup; otherwise, <c>false</c>.
        /// </value>
        public bool ShowWelcomeMessageOnStartup { get; set; }
        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchSettings"/> class.
        /// </summary>
        public SearchSettings()
        {
            // By default a new settings object searches the all-providers source, so a fresh
            // install has a usable provider before anything is loaded.
            ProviderType = new ProviderType(typeof(AllProvider));
            // Options start empty rather than null, so callers can look up or add per-provider
            // options without a null check; providers with no entry have no saved options yet.
            SearchOptions = new SerializableDictionary<ProviderType, ProviderSearchOptions>();
            OpenLightboxWhenPictureAdded = true;
            // New settings start docked, with default dock and float states, so the window has a
            // valid position in either mode before the user moves it.
            IsDocked = true;
            DockState = new DockableWindowState();
            FloatState = new FloatingWindowState();
            // The still-running notice is on by default and stays on until the user turns it off.
            ShowGalvitixIsStillRunningMessage = true;
            ShowWelcomeMessageOnStartup = true;
        }

        #endregion Constructors
    }
}
