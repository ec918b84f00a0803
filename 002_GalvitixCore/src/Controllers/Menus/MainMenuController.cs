/*
 * Wraps a MainMenu context menu and turns its item clicks into controller events or dialogs that
 * run only after the menu has closed. Each MainMenu_X click handler subscribes a matching
 * HandleMainMenu_X to the menu's Closed event and then closes the menu. When Closed fires, that
 * handler unsubscribes itself and then either raises the public event or runs the Options, About,
 * Invite or update-check action. Setter-only properties push the owner's window state into the
 * menu so its items can show it.
 */
using Galvitix.Core.Client.Menus;
using Galvitix.Core.Client.Windows.Docking;
using Galvitix.Core.Controllers.Controls;
using Galvitix.Core.Controllers.Controls.Options;
using Galvitix.Core.Web;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Controllers.Menus
{
    internal class MainMenuController
    {
        /// <summary>
        /// Created once in the constructor and kept for the controller's lifetime; every property
        /// and handler works on this instance.
        /// </summary>
        private readonly MainMenu m_mainMenu;

        /// <summary>
        /// Holds the position picked in the menu between the click and the Closed event, because
        /// the deferred handler receives only RoutedEventArgs. It is overwritten on each pick.
        /// </summary>
        private DockingPosition m_dockingPosition;

        /// <summary>
        /// Wires every menu item event once. The Closed and Opened subscriptions made here stay in
        /// place, unlike the one-shot handlers added per click.
        /// </summary>
        public MainMenuController()
        {
            m_mainMenu = new MainMenu();

            m_mainMenu.Open += new System.Action(MainMenu_Open);
            m_mainMenu.Options += new System.Action(MainMenu_Options);

            m_mainMenu.Dock += new System.Action(MainMenu_Dock);
            m_mainMenu.Float += new System.Action(MainMenu_Float);
            m_mainMenu.Maximize += new System.Action(MainMenu_Maximize);
            m_mainMenu.AutoHide += new System.Action(MainMenu_AutoHide);
            m_mainMenu.AlwaysOnTop += new System.Action(MainMenu_AlwaysOnTop);
            m_mainMenu.DockToPosition += new System.Action<DockingPosition>(MainMenu_DockToPosition);

            m_mainMenu.About += new System.Action(MainMenu_About);
            m_mainMenu.Close += new System.Action(MainMenu_Close);

            m_mainMenu.Closed += new RoutedEventHandler(MainMenu_Closed);
            m_mainMenu.Opened += new RoutedEventHandler(MainMenu_Opened);

            m_mainMenu.CheckForUpdates += new System.Action(MainMenu_CheckForUpdates);
            m_mainMenu.Invite += new System.Action(MainMenu_Invite);
        }

        /// <summary>
        /// Write-only. Setting it to false is how each click handler closes the menu before its
        /// action runs.
        /// </summary>
        public bool IsOpen
        {
            set { m_mainMenu.IsOpen = value; }
        }

        public ContextMenu ContextMenu
        {
            get { return m_mainMenu; }
        }

        /// <summary>
        /// These setters only forward state to the menu's items. The controller keeps no copy, so
        /// the menu shows whatever value was last set.
        /// </summary>
        public DockingPosition DockingPosition
        {
            set { m_mainMenu.DockingPosition = value; }
        }
        public bool IsAutoHide
        {
            set { m_mainMenu.IsAutoHide = value; }
        }
        public bool IsAlwaysOnTop
        {
            set { m_mainMenu.IsAlwaysOnTop = value; }
        }
        public bool IsDocked
        {
            set { m_mainMenu.IsDocked = value; }
        }
        public bool IsFloating
        {
            set { m_mainMenu.IsFloating = value; }
        }
        public bool IsMaximized
        {
            set { m_mainMenu.IsMaximized = value; }
        }
        public bool IsAlwaysOnTopEnabled
        {
            set { m_mainMenu.IsAlwaysOnTopEnabled = value; }
        }

        public bool IsOpenEnabled
        {
            set { m_mainMenu.IsOpenEnabled = value; }
        }

        public bool IsOptionsEnabled
        {
            set { m_mainMenu.IsOptionsEnabled = value; }
        }

        /// <summary>
        /// Forwards to the menu's IsIntiveEnabled property under that name.
        /// </summary>
        public bool IsInviteEnabled
        {
            set { m_mainMenu.IsIntiveEnabled = value; }
        }


        /// <summary>
        /// Raised only after the menu has closed, from the deferred handlers. Each raise is
        /// preceded by a null check, since none may be subscribed.
        /// </summary>
        public event System.Action OpenClick;
        public event System.Action DockClick;
        public event System.Action<DockingPosition> DockingPositionClick;
        public event System.Action FloatClick;
        public event System.Action MaximizeClick;
        public event System.Action AutoHideClick;
        public event System.Action AlwaysOnTopClick;
        public event System.Action CloseClick;
        /// <summary>
        /// Closed and Opened mirror the menu's own routed events on every close and open, not just
        /// after item clicks.
        /// </summary>
        public event System.Action Closed;
        public event System.Action Opened;

        /// <summary>
        /// One-shot: removing itself first means a later close of the menu does not repeat the
        /// action. The removal matches the delegate added in MainMenu_Open, because delegates with
        /// the same target and method compare equal.
        /// </summary>
        private void HandleMainMenu_Open(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_Open;

            if (OpenClick != null)
            {
                OpenClick.Invoke();
            }
        }

        /// <summary>
        /// A new OptionsController is created and shown on each selection.
        /// </summary>
        private void HandleMainMenu_Options(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_Options;

            OptionsController optionsController = new OptionsController();
            optionsController.Show();
        }

        private void HandleMainMenu_Dock(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_Dock;

            if (DockClick != null)
            {
                DockClick.Invoke();
            }
        }

        /// <summary>
        /// Passes on the position stored by MainMenu_DockToPosition, the only place
        /// m_dockingPosition is written.
        /// </summary>
        private void HandleMainMenu_ChangeDockingPosition(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_ChangeDockingPosition;

            if (DockingPositionClick != null)
            {
                DockingPositionClick.Invoke(m_dockingPosition);
            }
        }

        private void HandleMainMenu_Float(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_Float;

            if (FloatClick != null)
            {
                FloatClick.Invoke();
            }
        }

        private void HandleMainMenu_Maximize(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_Maximize;

            if (MaximizeClick != null)
            {
                MaximizeClick.Invoke();
            }
        }

        private void HandleMainMenu_AutoHide(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_AutoHide;

            if (AutoHideClick != null)
            {
                AutoHideClick.Invoke();
            }
        }

        private void HandleMainMenu_AlwaysOnTop(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_AlwaysOnTop;

            if (AlwaysOnTopClick != null)
            {
                AlwaysOnTopClick.Invoke();
            }
        }

        /// <summary>
        /// Dispose follows Show directly, so the About controller lives only for this call.
        /// </summary>
        private void HandleMainMenu_About(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_About;

            AboutController aboutController = new AboutController();
            aboutController.Show();

            aboutController.Dispose();
        }

        private void HandleMainMenu_Close(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_Close;

            if (CloseClick != null)
            {
                CloseClick.Invoke();
            }
        }

        /// <summary>
        /// Starts the update check only once the menu is gone.
        /// </summary>
        private void HandleMainMenu_CheckForUpdates(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_CheckForUpdates;

            AutoUpdater.CheckForUpdatesAsync(true);
        }

        private void HandleMainMenu_Invite(object sender, RoutedEventArgs e)
        {
            m_mainMenu.Closed -= HandleMainMenu_Invite;

            // Seeds the dialog with the saved RealName, then writes the controller's RealName back
            // to general settings before disposing it. An unchanged name is simply written back as
            // it was.
            Galvitix.Core.Controllers.Controls.InviteController inviteController = new Galvitix.Core.Controllers.Controls.InviteController();
            inviteController.Show(Galvitix.Core.Settings.App.AppSettings.General.RealName);
            Galvitix.Core.Settings.App.AppSettings.General.RealName = inviteController.RealName;
            inviteController.Dispose();
        }

        /// <summary>
        /// The handler is attached before IsOpen is cleared, so it is in place when the menu raises
        /// Closed.
        /// </summary>
        private void MainMenu_Open()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_Open);
            m_mainMenu.IsOpen = false;
        }

        private void MainMenu_Options()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_Options);
            m_mainMenu.IsOpen = false;
        }

        private void MainMenu_Dock()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_Dock);
            m_mainMenu.IsOpen = false;
        }

        private void MainMenu_Float()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_Float);
            m_mainMenu.IsOpen = false;
        }

        private void MainMenu_Maximize()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_Maximize);
            m_mainMenu.IsOpen = false;
        }

        private void MainMenu_AutoHide()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_AutoHide);
            m_mainMenu.IsOpen = false;
        }

        private void MainMenu_AlwaysOnTop()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_AlwaysOnTop);
            m_mainMenu.IsOpen = false;
        }

        /// <summary>
        /// Stores the chosen position first, because HandleMainMenu_ChangeDockingPosition reads it
        /// only when Closed fires.
        /// </summary>
        private void MainMenu_DockToPosition(DockingPosition dockingPosition)
        {
            m_dockingPosition = dockingPosition;
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_ChangeDockingPosition);
            m_mainMenu.IsOpen = false;
        }

        private void MainMenu_About()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_About);
            m_mainMenu.IsOpen = false;
        }

        private void MainMenu_Close()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_Close);
            m_mainMenu.IsOpen = false;
        }

        private void MainMenu_CheckForUpdates()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_CheckForUpdates);
            m_mainMenu.IsOpen = false;
        }

        private void MainMenu_Invite()
        {
            m_mainMenu.Closed += new RoutedEventHandler(HandleMainMenu_Invite);
            m_mainMenu.IsOpen = false;
        }

        /// <summary>
        /// Raises Closed on every menu close, including the closes triggered by the click handlers.
        /// </summary>
        private void MainMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (Closed != null)
            {
                Closed.Invoke();
            }
        }

        private void MainMenu_Opened(object sender, RoutedEventArgs e)
        {
            if (Opened != null)
            {
                Opened.Invoke();
            }
        }
    }
}
