/*
 * Keeps one set of search options per provider and shows it in one of two controls. One is an
 * external control hosted in a borderless, transparent window placed beside the parent window. The
 * other is an internal control supplied by the caller, used while the parent is maximized. The
 * constructor fills a private dictionary with cloned entries from AppSettings, and only Shutdown
 * writes that dictionary back. Changing ProviderType stores the active control's options under the
 * old provider before loading the new one. The parent reports its bounds and docking through
 * ParentWindowSizeDockLocationChanged, from which SetSide and SetWindowPosition place the window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using Galvitix.Core.Client.Controls.SearchOptions;
using Galvitix.Core.Client.Windows;
using Galvitix.Core.Client.Windows.Docking;
using Galvitix.Core.Logging;
using Galvitix.Core.Providers;
using Galvitix.Core.Serialization;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Web.WebService.Logs;

namespace Galvitix.Core.Controllers.Controls
{
    internal class SearchOptionsController
    {
        #region Constants

        /// <summary>
        /// Width of the external window; SetWindowPosition subtracts the same value to put the
        /// window flush against the parent's left edge, so both uses stay in step.
        /// </summary>
        private const double WINDOW_WIDTH        = 200d;
        /// <summary>
        /// Milliseconds for both opacity fades used by AutoHideShow and AutoHideHide.
        /// </summary>
        private const double ANIMATION_DURATION  = 300d; // 300 miliseconds.

        #endregion Constants

        #region Data Members

        /// <summary>
        /// Set by ShowInteral and cleared by Hide; Show uses it to toggle, and the IsMaximized
        /// setter only re-shows the panel when it is true.
        /// </summary>
        private bool m_isVisible;
        /// <summary>
        /// Chooses the active control: internal when true, external (inside m_window) when false.
        /// SetSide also reads it to choose the Internal side.
        /// </summary>
        private bool m_isMaximized;
        /// <summary>
        /// Parent geometry cached from ParentWindowSizeDockLocationChanged, because SetSide and
        /// SetWindowPosition are also called from Show and IsMaximized without any arguments.
        /// </summary>
        private bool m_parentIsDocked;
        private double m_parentWindowLeft;
        private double m_parentWindowWidth;
        private DockingPosition m_parentDockingPosition;

        /// <summary>
        /// Side picked by SetSide; SetWindowPosition only moves the window for Left and Right, so
        /// Internal leaves the window where it was.
        /// </summary>
        private SearchOptionsPosition m_searchOptionsPosition;

        // Window
        private readonly Window m_window;

        // Provider type
        private ProviderType m_providerType;

        // Controls.
        private SearchOptionsControl m_control;
        /// <summary>
        /// Both controls are wired to the same handlers, so whichever one is active raises the same
        /// controller events.
        /// </summary>
        private readonly SearchOptionsControl m_externalControl;
        private readonly SearchOptionsControl m_internalControl;

        /// <summary>
        /// Guards m_searchOptions together with the hand-off of options between the dictionary and
        /// the active control.
        /// </summary>
        private readonly object m_searchOptionsLock = new object();
        
        /// <summary>
        /// Keyed by provider; a value may be null, and the SearchOptions getter, the ProviderType
        /// setter and ResetSearchOptions replace nulls with provider defaults.
        /// </summary>
        private readonly SerializableDictionary<ProviderType, ProviderSearchOptions> m_searchOptions;

        // Animations
        private readonly DoubleAnimation m_showAnimation = new DoubleAnimation(1d, TimeSpan.FromMilliseconds(ANIMATION_DURATION));
        /// <summary>
        /// Neither animation has a From value, so each fades from the window's current opacity, and
        /// a fade started mid-way continues smoothly.
        /// </summary>
        private readonly DoubleAnimation m_hideAnimation = new DoubleAnimation(0d, TimeSpan.FromMilliseconds(ANIMATION_DURATION));

        #endregion Data Members

        #region Events

        /// <summary>
        /// Each event is raised only through a null check, so having no subscribers is allowed.
        /// </summary>
        public event Action Search;
        public event Action MouseEnter;
        public event Action MouseLeave;
        public event Action HideComplete;
        public event Action Activated;
        /// <summary>
        /// Raised with true by Show before the panel appears and with false by Hide as soon as
        /// hiding starts.
        /// </summary>
        public event Action<bool> IsOpenChanged;
        
        #endregion Events
            	
        #region Constructors

        /// <summary>
        /// Copies the saved options, subscribes both controls to the same handlers, and builds the
        /// external window with the external control as its content. No window is shown until Show
        /// is called.
        /// </summary>
        public SearchOptionsController(SearchOptionsControl internalControl)
        {
            // Copy dictionary
            lock (m_searchOptionsLock)
            {
                m_searchOptions = new SerializableDictionary<ProviderType, ProviderSearchOptions>();

                foreach (KeyValuePair<ProviderType, ProviderSearchOptions> item in AppSettings.Search.SearchOptions)
                {
                    // Null entries are kept as null so later getters can create provider defaults
                    // for them.
                    if (item.Value == null)
                    {
                        m_searchOptions.Add(item.Key, null);
                    }
                    else
                    {
                        // Each non-null entry is stored through Clone instead of holding the
                        // object taken from the settings.
                        m_searchOptions.Add(item.Key, (ProviderSearchOptions)item.Value.Clone());
                    }
                }

            }

            // Controls
            m_externalControl                   = new SearchOptionsControl();
            m_externalControl.Search           += Control_Search;
            m_externalControl.HideClick        += Control_HideClick;
            m_externalControl.ResetSearchOptions += Control_ResetSearchOptions;

            m_internalControl                   = internalControl;
            m_internalControl.Search           += Control_Search;
            m_internalControl.HideClick        += Control_HideClick;
            m_internalControl.ResetSearchOptions += Control_ResetSearchOptions;

            // m_isMaximized starts false, so the external control is active to match it.
            m_control = m_externalControl;

            // Window setup ---------------------------------------------------+
            m_window         = new Window();
            m_window.Content = m_control;
            m_window.Width = WINDOW_WIDTH;
            m_window.Title = "Plus! Image - Search Options";
            m_window.ResizeMode = System.Windows.ResizeMode.NoResize;
            m_window.Background = System.Windows.Media.Brushes.Transparent;
            m_window.WindowStyle = System.Windows.WindowStyle.None;
            // The window is kept out of the taskbar and Alt+Tab so it appears only as part of the
            // parent.
            m_window.ShowInAltTab = false;
            m_window.ShowInTaskbar = false;
            m_window.MoveOnMouseDown = false;
            m_window.AllowsTransparency = true;

            m_window.Activated    += Window_Activated;
            m_window.MouseEnter   += Window_MouseEnter;
            m_window.MouseLeave   += Window_MouseLeave;
            // ----------------------------------------------------------------+
        }
                
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Does nothing when the value is unchanged. When the panel is open, the current options
        /// move from the outgoing control to the incoming one. The outgoing control is hidden with
        /// Hide(false), and ShowInteral shows the new control at the side SetSide picks. When the
        /// panel is closed, only m_control changes and no options are copied.
        /// </summary>
        public bool IsMaximized
        {
            set
            {
                if (m_isMaximized == value)
                {
                    return;
                }

                m_isMaximized = value;
                m_control     = value ? m_internalControl : m_externalControl;

                if (m_isVisible)
                {
                    if (value)
                    {
                        m_internalControl.SearchOptions = m_externalControl.SearchOptions;
                        m_externalControl.Hide(false);
                    }
                    else
                    {
                        m_externalControl.SearchOptions = m_internalControl.SearchOptions;
                        m_internalControl.Hide(false);
                    }


                    ShowInteral();
                }
            }
        }

        /// <summary>
        /// Passes straight through to the external window; the internal control is not affected.
        /// </summary>
        public bool Topmost
        {
            set
            {
                m_window.Topmost = value;
            }
        }

        /// <summary>
        /// Reports the window itself, which can differ from IsVisible: it stays false while the
        /// internal control is in use, and stays true after Hide until the control finishes hiding.
        /// </summary>
        public bool IsExternalWindowVisible
        {
            get
            {
                return m_window.IsVisible;
            }
        }

        /// <summary>
        /// On the first assignment there is no previous provider, so the save step is skipped.
        /// Afterwards the active control's options are stored under the outgoing provider with
        /// Query cleared. Returning to that provider then restores its filters but not its search
        /// text. A key that exists with a null value is passed to the controls as null, and the
        /// SearchOptions getter fills it later.
        /// </summary>
        public ProviderType ProviderType
        {
            set
            {
                lock (m_searchOptionsLock)
                {
                    // Set up.
                    if (m_providerType != null && m_control.SearchOptions != null)
                    {
                        if (!m_searchOptions.ContainsKey(m_providerType))
                        {
                            m_searchOptions.Add(m_providerType, m_control.SearchOptions);
                        }
                        else
                        {
                            m_searchOptions[m_providerType] = m_control.SearchOptions;
                        }
                        m_searchOptions[m_providerType].Query = null;
                    }

                    // Change values.
                    m_providerType = value;
                    // Both controls get the provider even though only one is active, so either can
                    // take over through IsMaximized.
                    m_internalControl.ProviderType = value;
                    m_externalControl.ProviderType = value;

                    // Validate
                    if (!m_searchOptions.ContainsKey(m_providerType))
                    {
                        m_searchOptions.Add(m_providerType, ProvidersFactory.GetProviderSearchOptions(m_providerType));
                    }

                    // Set up.
                    m_internalControl.SearchOptions = m_searchOptions[m_providerType];
                    m_externalControl.SearchOptions = m_searchOptions[m_providerType];
                }

            }
        }

        /// <summary>
        /// The getter first pulls the active control's options into the dictionary, so it returns
        /// the latest edits. It creates provider defaults only when both the control and the stored
        /// entry are null. The setter writes to the dictionary and the active control only; the
        /// inactive control keeps its previous object.
        /// </summary>
        public ProviderSearchOptions SearchOptions 
        { 
            get
            {
                lock (m_searchOptionsLock)
                {
                    if (m_control.SearchOptions != null)
                    {
                        m_searchOptions[m_providerType] = m_control.SearchOptions;
                    }
                    else if (m_searchOptions[m_providerType] == null)
                    {
                        m_searchOptions[m_providerType] = ProvidersFactory.GetProviderSearchOptions(m_providerType);
                    }

                    return m_searchOptions[m_providerType];
                }
                    
            }
            
            set
            {                
                lock (m_searchOptionsLock)
                {
                    m_searchOptions[m_providerType] = value;
                    m_control.SearchOptions = value;
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                return m_isVisible;
            }
        }

        #endregion Properties

        #region Events Handlers

        #region Window Event Handlers

        /// <summary>
        /// Forwards the external window's activation to subscribers of Activated.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            if (Activated != null)
            {
                Activated();
            }
        }

        /// <summary>
        /// Forwards the pointer leaving the external window.
        /// </summary>
        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (MouseLeave != null)
            {
                MouseLeave();
            }
        }

        /// <summary>
        /// Forwards the pointer entering the external window.
        /// </summary>
        private void Window_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (MouseEnter != null)
            {
                MouseEnter();
            }
        }

        #endregion Window Event Handlers

        #region Control Event Handlers
        
        /// <summary>
        /// Subscribed only by Hide, so it runs once the control's own hide has finished. In the
        /// external case it unsubscribes itself and hides the window. In the internal case it
        /// collapses the internal control and leaves the handler subscribed; ShowInteral removes it
        /// on the next show.
        /// </summary>
        private void Control_HideComplete()
        {
            if (HideComplete != null)
            {
                HideComplete();
            }

            if (!m_isMaximized)
            {
                m_control.HideComplete -= Control_HideComplete;

                m_window.Hide();
                m_window.Activate();
            }
            else
            {
                m_internalControl.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A hide button in either control closes the panel through the same path as Hide.
        /// </summary>
        private void Control_HideClick()
        {
            Hide();
        }

        /// <summary>
        /// A reset request from either control goes through ResetSearchOptions.
        /// </summary>
        private void Control_ResetSearchOptions()
        {
            ResetSearchOptions();
        }

        /// <summary>
        /// A search request from either control is forwarded as Search.
        /// </summary>
        private void Control_Search()
        {
            if (Search != null)
            {
                Search();
            }
        }

        #endregion Control Event Handlers
        #endregion Events Handlers

        #region Methods
            #region Public Instance Methods

        /// <summary>
        /// Acts as a toggle: when already open it calls Hide instead. Otherwise it raises
        /// IsOpenChanged(true), shows the panel, and sends an opened log entry with ExecuteBulk.
        /// </summary>
        public void Show()
        {
            if (m_isVisible)
            {
                Hide();
            }
            else
            {
                if (IsOpenChanged != null)
                {
                    IsOpenChanged(true);
                }

                ShowInteral();

                LogSearchOptionsOpened logSearchOptionsOpened = new LogSearchOptionsOpened();
                logSearchOptionsOpened.ExecuteBulk();
            }
        }

        /// <summary>
        /// Marks the panel visible, positions it, then either shows the window or makes the
        /// internal control visible before asking the control to show its content. Only the
        /// external window is activated afterwards.
        /// </summary>
        private void ShowInteral()
        {            
            m_isVisible                    = true;
            // Removes a HideComplete handler left pending by an earlier Hide, so a late hide
            // completion cannot hide the panel that is being shown now.
            m_control.HideComplete        -= Control_HideComplete;

            SetSide();

            if (!m_isMaximized)
            {
                m_window.Show();
            }
            else
            {
                m_internalControl.Visibility = System.Windows.Visibility.Visible;
            }
            
            
            m_control.Show();

            if (!m_isMaximized)
            {
                m_window.Activate();
            }
        }

        /// <summary>
        /// m_isVisible turns false immediately, but the window or internal control is only hidden
        /// in Control_HideComplete. That is why the handler is attached before m_control.Hide()
        /// starts hiding.
        /// </summary>
        public void Hide()
        {
            m_isVisible = false;
            m_control.HideComplete += Control_HideComplete;
            m_control.Hide();

            if (IsOpenChanged != null)
            {
                IsOpenChanged(false);
            }

            LogSearchOptionsClosed logSearchOptionsClosed = new LogSearchOptionsClosed();
            logSearchOptionsClosed.ExecuteBulk();
        }

        /// <summary>
        /// Caches the parent's left, width and docking. When the window is hidden or the parent is
        /// docked, SetSide recomputes the side and places the window. When the window is visible
        /// and undocked, the current side is kept and only the horizontal position is updated. Top
        /// and Height are always copied, so the window spans the parent vertically.
        /// </summary>
        public void ParentWindowSizeDockLocationChanged(double left, double top, double width, double height, bool isDocked, DockingPosition dockingPosition)
        {
            m_parentWindowLeft    = left;
            m_parentWindowWidth   = width;
            m_parentIsDocked      = isDocked;
            m_parentDockingPosition = dockingPosition;

            if (!m_window.IsVisible || isDocked)
            {
                SetSide();
            }
            else
            {
                SetWindowPosition();
            }

            m_window.Top     = top;
            m_window.Height  = height;
        }


        /// <summary>
        /// Does nothing while the external window is hidden, which includes the whole maximized
        /// mode.
        /// </summary>
        public void Activate()
        {
            if (m_window.IsVisible)
            {
                m_window.Activate();
                m_window.Focus();
            }
        }

        /// <summary>
        /// Changes only opacity; the window stays shown, so AutoHideHide leaves it present but
        /// transparent.
        /// </summary>
        public void AutoHideShow()
        {
            m_window.BeginAnimation(System.Windows.UIElement.OpacityProperty, m_showAnimation);
        }

        public void AutoHideHide()
        {
            m_window.BeginAnimation(System.Windows.UIElement.OpacityProperty, m_hideAnimation);
        }

        /// <summary>
        /// Builds fresh provider defaults, then lets CopyIndependentOptions carry values over from
        /// the old options into them when old options exist. A missing key is first added as null
        /// and then overwritten, so the dictionary always ends with the reset object. Only the
        /// active control receives it.
        /// </summary>
        public void ResetSearchOptions()
        {
            ProviderSearchOptions blankSearchOptions;

            lock (m_searchOptionsLock)
            {
                // Persist the dates.
                blankSearchOptions = ProvidersFactory.GetProviderSearchOptions(m_providerType);

                if (!m_searchOptions.ContainsKey(m_providerType))
                {
                    m_searchOptions.Add(m_providerType, null);
                }
                else if (m_searchOptions[m_providerType] != null)
                {
                    blankSearchOptions = m_searchOptions[m_providerType].CopyIndependentOptions(blankSearchOptions);
                }

                m_searchOptions[m_providerType] = blankSearchOptions;
                m_control.SearchOptions         = blankSearchOptions;
            }
        }

        /// <summary>
        /// Reads only the active control's options before writing the whole dictionary back to
        /// AppSettings.
        /// </summary>
        public void Shutdown()
        {
            lock (m_searchOptionsLock)
            {
                m_searchOptions[m_providerType]     = m_control.SearchOptions;
                AppSettings.Search.SearchOptions    = m_searchOptions;
            }
        }

            #endregion Public Instance Methods

            #region Private Instance Methods

        /// <summary>
        /// Docking takes priority. A parent docked left puts the options on the right, and docked
        /// right puts them on the left. Any other docking position keeps the previous side. An
        /// undocked parent gives Internal when maximized, otherwise Left. The result is applied to
        /// the control, the external margin is set through IsDocked, and the window is placed.
        /// </summary>
        private void SetSide()
        {
            if (m_parentIsDocked)
            {
                if (m_parentDockingPosition == DockingPosition.Left)
                {
                    m_searchOptionsPosition = SearchOptionsPosition.Right;
                }
                else if (m_parentDockingPosition == DockingPosition.Right)
                {
                    m_searchOptionsPosition = SearchOptionsPosition.Left;
                }
            }
            else if (m_isMaximized)
            {
                m_searchOptionsPosition = SearchOptionsPosition.Internal;
            }
            else
            {
                m_searchOptionsPosition = SearchOptionsPosition.Left;
            }

            m_control.Side = m_searchOptionsPosition;
            IsDocked       = m_parentIsDocked;

            SetWindowPosition();
        }


        /// <summary>
        /// Example: parent Left 500 and Width 800 give a window Left of 300 for the Left side (500
        /// - 200) or 1300 for the Right side (500 + 800).
        /// </summary>
        private void SetWindowPosition()
        {
            if (m_searchOptionsPosition == SearchOptionsPosition.Left)
            {
                m_window.Left = m_parentWindowLeft - WINDOW_WIDTH;
            }
            else if (m_searchOptionsPosition == SearchOptionsPosition.Right)
            {
                m_window.Left = m_parentWindowLeft + m_parentWindowWidth;
            }
        }

        #endregion Private Instance Methods

            #region Private Instance Properties

        /// <summary>
        /// Only the top margin of the external control changes, 75 when docked and 76 otherwise;
        /// the internal control's margin is never touched.
        /// </summary>
        private bool IsDocked
        {
            set
            {
                if (value)
                {
                    m_externalControl.Margin = new System.Windows.Thickness(0d, 75d, 0d, 74d);
                }
                else
                {
                    m_externalControl.Margin = new System.Windows.Thickness(0d, 76d, 0d, 74d);
                }
            }
        }
            	
            #endregion Private Instance Properties
        #endregion Methods
    }
}
