/*
 * Hosts the application's content in a borderless, transparent, dockable window with a tray icon.
 * The main menu controller supplies the tray's context menu. Its clicks drive the base window's
 * dock, float, maximize and auto-hide operations. Before each opening the window pushes its
 * current dock and window state back into the menu. Window state and dock changes keep the
 * AutoHideController attached to the current docking position and are reported through log
 * web-service calls sent with ExecuteBulk. Auto-updater events are marshalled to the GUI thread
 * before they show tray balloons.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Galvitix.Core.Client.Controls.NotifyIcon;
using Galvitix.Core.Controllers.Controls;
using Galvitix.Core.Client.Windows.Docking;
using Galvitix.Core.Controllers.Menus;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Web;
using Galvitix.Core.Web.WebService.Logs;
using System.Windows.Forms;

namespace Galvitix.Core.Client.Windows
{
  internal partial class MainWindow : DockableWindow
  {
    /// <summary>
    /// Its ContextMenu is also given to the tray icon, so one controller serves both places.
    /// </summary>
    readonly MainMenuController m_mainMenuController;
    readonly AutoHideController m_autoHideController;

    public event Action Exit;
    public event Action MenuClosed;

    public MainWindow(bool isDocked, DockableWindowState dockState, FloatingWindowState floatState) : base(isDocked, dockState, floatState)
    {
      try
      {
        InitializeComponent();
      }
      catch (Exception ex)
      {
        if (Log.Error()) Log.Error("Excption caught while trying to InitializeComponent for MainWindow.", ex);
        // After a failed InitializeComponent the call is retried once without an icon; if the
        // retry throws too, the exception leaves the constructor.
        Icon = null;
        InitializeComponent();
      }

      // Must exist before AutoHideWindowContent is assigned below, which reads its Control.
      m_autoHideController = new AutoHideController();

      Title = "Plus! Image";
      MinWidth = 190;
      MinHeight = 230;

      Background = Brushes.Transparent;
      ResizeMode = ResizeMode.CanResize;
      WindowStyle = WindowStyle.None;
      SizeToContent = SizeToContent.Manual;
      // WPF only accepts AllowsTransparency set to true together with WindowStyle.None, which is
      // set just above.
      AllowsTransparency = true;
      AutoHideWindowContent = m_autoHideController.Control;

      Loaded += MainWindow_Loaded;

      DockChanged += MainWindow_DockChanged;

      StateChanged += MainWindow_StateChanged;
      StateChanging += MainWindow_StateChanging;

      // These handlers may be called off the GUI thread, so each one first marshals itself through
      // GuiDispatcherUtil.
      AutoUpdater.Updating += AutoUpdater_Updating;
      AutoUpdater.UpdateInstalled += AutoUpdater_UpdateInstalled;
      AutoUpdater.UpdateTrayIcon += AutoUpdater_UpdateTrayIcon;

      m_mainMenuController = new MainMenuController();
      m_mainMenuController.Closed += MainMenuController_Closed;
      m_mainMenuController.Opened += MainMenuController_Opened;
      m_mainMenuController.OpenClick += MainMenuController_OpenClick;
      m_mainMenuController.DockClick += MainMenuController_DockClick;
      m_mainMenuController.FloatClick += MainMenuController_FloatClick;
      m_mainMenuController.MaximizeClick += MainMenuController_MaximizeClick;
      m_mainMenuController.CloseClick += MainMenuController_CloseClick;
      m_mainMenuController.AutoHideClick += MainMenuController_AutoHideClick;
      m_mainMenuController.AlwaysOnTopClick += MainMenuController_AlwaysOnTopClick;
      m_mainMenuController.DockingPositionClick += MainMenuController_DockingPositionClick;

      notifyIcon.ContextMenu = m_mainMenuController.ContextMenu;
      notifyIcon.MouseDoubleClick += notifyIcon_MouseDoubleClick;
    }

    public UIElement Control
    {
      set
      {
        // Remove all controls but the tray icon
        for (int i = gridContent.Children.Count - 1; i >= 0; i--)
        {
          // Walks backwards so RemoveAt does not shift indices still to visit; the exact type test
          // keeps only NotifyIcon instances, not subclasses.
          if (gridContent.Children[i].GetType() != typeof (Controls.NotifyIcon.NotifyIcon))
          {
            gridContent.Children.RemoveAt(i);
          }
        }

        // Add the new control
        gridContent.Children.Add(value);
      }
    }

    public bool IsMenuOpen
    {
      set
      {
        // Auto-hide stays suspended for as long as the menu is open; MainMenuController_Closed
        // clears this again.
        m_mainMenuController.IsOpen = value;
        IsAutoHideSuspended = value;
      }
    }

    void MainWindow_Loaded(object sender, RoutedEventArgs e)
    {
      // Detaching makes this run only on the first Loaded event.
      Loaded -= MainWindow_Loaded;

      // Lets the tray icon's bindings resolve against this window.
      notifyIcon.DataContext = this;
    }

    void NotifyIcon_StillRunning_BalloonTipClosed(object sender, RoutedEventArgs e)
    {
      // Both balloon handlers are removed so a later, unrelated balloon does not trigger them.
      notifyIcon.BalloonTipClosed -= NotifyIcon_StillRunning_BalloonTipClosed;
      notifyIcon.BalloonTipClick -= NotifyIcon_StillRunning_BalloonTipClick;
    }

    void NotifyIcon_StillRunning_BalloonTipClick(object sender, RoutedEventArgs e)
    {
      notifyIcon.BalloonTipClosed -= NotifyIcon_StillRunning_BalloonTipClosed;
      notifyIcon.BalloonTipClick -= NotifyIcon_StillRunning_BalloonTipClick;
      // Clicking the balloon turns the "still running" message off for good.
      AppSettings.Search.ShowGalvitixIsStillRunningMessage = false;
    }

    void MainWindow_StateChanging(WindowState windowState)
    {
      switch (windowState)
      {
        case WindowState.Normal:
          if (IsDocked)
          {
            // Reattaches the auto-hide control before a docked window returns to Normal.
            m_autoHideController.DockControl(DockingPosition);
          }
          break;
      }
    }

    void MainWindow_StateChanged(object sender, EventArgs e)
    {
      LogEvent log;

      switch (WindowState)
      {
        case WindowState.Normal:
          // A window restored from minimized or maximized is re-docked if it was docked before
          // that state, using the DockState flags saved then.
          if (IsDocked || ( PreviousWindowState == WindowState.Minimized && DockState.IsDockedPreMin ))
          {
            m_autoHideController.DockControl(DockingPosition);
          }
          else if (PreviousWindowState == WindowState.Maximized && DockState.IsDockedPreMax)
          {
            m_autoHideController.DockControl(DockingPosition);
          }

          log = new LogMainFloat(Width.ToString(), Height.ToString());
          log.ExecuteBulk();
          // Normal returns here; the other states fall to the end of the switch.
          return;
        case WindowState.Maximized:
          {
            var screen = Screen.FromHandle(Handle);
            // Logs the working area of the screen holding the window, not the window's own size.
            log = new LogMainMaximized(screen.WorkingArea.Width.ToString(), screen.WorkingArea.Height.ToString());
            log.ExecuteBulk();
            break;
          }
        case WindowState.Minimized:
          log = new LogMainHidden();
          log.ExecuteBulk();
          // Forces a garbage collection once the window is out of sight.
          GcUtil.Gc();
          break;
      }
    }

    void MainWindow_DockChanged(DockingPosition dockingPosition)
    {
      m_autoHideController.DockControl(dockingPosition);

      var log = new LogMainDock(Width.ToString(), Height.ToString());
      log.ExecuteBulk();
    }

    void notifyIcon_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      WindowState = WindowState.Normal;
      Activate();
    }

    void AutoUpdater_UpdateInstalled(bool success)
    {
      // When InvokeMethod reports it dispatched the call, this invocation stops; otherwise the
      // body runs here.
      if (GuiDispatcherUtil.InvokeMethod(new Action<bool>(AutoUpdater_UpdateInstalled), success)) return;

      if (success)
      {
        // The 30000 ms balloon appears only for a successful install.
        notifyIcon.ShowBalloonTip(30000, "Plus! Image Updated!", "An update has been successfully installed. It will take effect the next time you open plusimage.", NotifyBalloonIcon.Info);
      }
    }

    void AutoUpdater_Updating()
    {
      if (GuiDispatcherUtil.InvokeMethod(new Action(AutoUpdater_Updating))) return;

      notifyIcon.ShowBalloonTip(30000, "Update Found", "Plus! Image is downloading an update.", NotifyBalloonIcon.Info);
      notifyIcon.UpdateIcon(true, true);
    }

    void AutoUpdater_UpdateTrayIcon()
    {
      if (GuiDispatcherUtil.InvokeMethod(new Action(AutoUpdater_UpdateTrayIcon))) return;

      notifyIcon.UpdateIcon(true, false);
    }

    void MainMenuController_Opened()
    {
      // A window minimized from the docked state still shows as docked in the menu.
      m_mainMenuController.IsDocked = IsDocked || ( WindowState == WindowState.Minimized && DockState.IsDockedPreMin );
      m_mainMenuController.IsAutoHide = IsAutoHide;
      m_mainMenuController.IsAlwaysOnTop = Topmost;
      // Always-on-top can only be toggled while floating and not maximized.
      m_mainMenuController.IsAlwaysOnTopEnabled = !IsDocked && WindowState != WindowState.Maximized;
      m_mainMenuController.DockingPosition = DockingPosition;
      // Open is offered only when the window is hidden or minimized.
      m_mainMenuController.IsOpenEnabled = !IsVisible || WindowState == WindowState.Minimized;
      m_mainMenuController.IsOptionsEnabled = true;
      m_mainMenuController.IsInviteEnabled = false;
      m_mainMenuController.IsMaximized = ( WindowState == WindowState.Maximized || ( WindowState == WindowState.Minimized && PreviousWindowState == WindowState.Maximized ) );
      // Floating means not docked, not maximized, and, if minimized, neither docked nor maximized
      // before that.
      m_mainMenuController.IsFloating = ( !IsDocked && WindowState != WindowState.Maximized && ( WindowState != WindowState.Minimized || !DockState.IsDockedPreMin ) && ( WindowState != WindowState.Minimized || ( PreviousWindowState != WindowState.Maximized ) ) );
      // Also suspends auto-hide until the menu closes.
      IsMenuOpen = true;
    }

    void MainMenuController_OpenClick()
    {
      // Only a minimized window is restored; otherwise nothing happens.
      if (WindowState == WindowState.Minimized)
      {
        WindowState = WindowState.Normal;
        Activate();
      }
    }

    void MainMenuController_DockClick()
    {
      // The auto-hide control is placed at the current position before the base class docks the
      // window.
      m_autoHideController.DockControl(DockingPosition);
      Dock();
    }

    void MainMenuController_FloatClick()
    {
      Float();
      var log = new LogMainFloat(Width.ToString(), Height.ToString());
      log.ExecuteBulk();
    }

    void MainMenuController_MaximizeClick()
    {
      WindowState = WindowState.Maximized;
    }

    void MainMenuController_AutoHideClick()
    {
      // Toggles auto-hide by docking again with the inverted flag.
      Dock(!DockState.IsAutoHide);
      var log = new LogMainAutoHide(Width.ToString(), Height.ToString());
      log.ExecuteBulk();
    }
    void MainMenuController_AlwaysOnTopClick()
    {
      // Toggles the topmost setting of the floating state.
      FloatTopmost = !FloatState.Topmost;
    }
    void MainMenuController_DockingPositionClick(DockingPosition dockingPosition)
    {
      Dock(dockingPosition);
    }
    void MainMenuController_CloseClick()
    {
      // The window does not close itself; the Exit subscriber decides what happens.
      if (Exit != null) Exit();
    }

    void MainMenuController_Closed()
    {
      IsMenuOpen = false;
      if (MenuClosed != null) MenuClosed();
    }

    public void MinimizeToTray()
    {
      try
      {
        // A failure is logged and swallowed, and the balloon below is still shown.
        WindowState = WindowState.Minimized;
        ShowInTaskbar = false;
      }
      catch (Exception ex)
      {
        if (Log.Error()) Log.Error("Exception caught while trying to minimize main window to tray", ex);
      }

      if (AppSettings.Search.ShowGalvitixIsStillRunningMessage)
      {
        // Handlers are attached just before the 5000 ms balloon and detach themselves on close or
        // click.
        notifyIcon.BalloonTipClosed += NotifyIcon_StillRunning_BalloonTipClosed;
        notifyIcon.BalloonTipClick += NotifyIcon_StillRunning_BalloonTipClick;
        notifyIcon.ShowBalloonTip(5000, "Plus! Image is Still Running!", "Click here not to show this message again.", NotifyBalloonIcon.Info);
      }
    }
  }
}
