/*
 * Puts a WinForms notification-area icon behind a WPF element, so the rest of the client can treat
 * it like any other element. The constructor creates the icon visible at once and routes its mouse
 * and balloon events into WPF. A double click goes to the plain MouseDoubleClick event, a
 * right-button release opens the element's ContextMenu, and balloon closing and clicking become
 * bubbling routed events. UpdateIcon changes visibility and hover text later. Dispose hides and
 * frees the icon, and runs on its own when the dispatcher begins shutting down unless it was
 * called first.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Controls.NotifyIcon
{
    /// <summary>
    /// The application's icon in the notification area, over WinForms' NotifyIcon. A right click
    /// opens the element's ContextMenu; double clicks and balloon tips are raised as WPF events.
    /// </summary>
    internal class NotifyIcon : FrameworkElement, IDisposable
    {
        /// <summary>
        /// Hover text of the icon; UpdateIcon swaps in UPDATING_TEXT while an update downloads.
        /// </summary>
        private const string TEXT = "Plus! Image";
        private const string UPDATING_TEXT = "Plus! Image - downloading an update";

        public static readonly RoutedEvent BalloonTipClosedEvent = EventManager.RegisterRoutedEvent(
            "BalloonTipClosed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotifyIcon));

        public static readonly RoutedEvent BalloonTipClickEvent = EventManager.RegisterRoutedEvent(
            "BalloonTipClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotifyIcon));

        private readonly System.Windows.Forms.NotifyIcon m_notifyIcon;

        /// <summary>
        /// A plain CLR event rather than a routed one, so it reaches only handlers attached to this
        /// element and does not bubble.
        /// </summary>
        public event MouseButtonEventHandler MouseDoubleClick;

        public event RoutedEventHandler BalloonTipClosed
        {
            add { AddHandler(BalloonTipClosedEvent, value); }
            remove { RemoveHandler(BalloonTipClosedEvent, value); }
        }

        public event RoutedEventHandler BalloonTipClick
        {
            add { AddHandler(BalloonTipClickEvent, value); }
            remove { RemoveHandler(BalloonTipClickEvent, value); }
        }

        public NotifyIcon()
        {
            // The icon is still created when LoadIcon returns null.
            m_notifyIcon = new System.Windows.Forms.NotifyIcon { Text = TEXT, Icon = LoadIcon(), Visible = true };
            m_notifyIcon.MouseDoubleClick += NotifyIcon_MouseDoubleClick;
            m_notifyIcon.MouseUp += NotifyIcon_MouseUp;
            m_notifyIcon.BalloonTipClosed += NotifyIcon_BalloonTipClosed;
            m_notifyIcon.BalloonTipClicked += NotifyIcon_BalloonTipClicked;

            // The icon leaves the notification area when the application ends.
            Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        }

        /// <param name="timeout">How long the tip shows, in milliseconds</param>
        public void ShowBalloonTip(int timeout, string title, string text, NotifyBalloonIcon icon)
        {
            // The cast converts by underlying number, so each NotifyBalloonIcon value must share
            // its number with the matching ToolTipIcon.
            m_notifyIcon.ShowBalloonTip(timeout, title, text, (System.Windows.Forms.ToolTipIcon)icon);
        }

        /// <summary>
        /// Shows or hides the icon, and says in its tip whether an update is being downloaded.
        /// </summary>
        public void UpdateIcon(bool showInTray, bool isUpdating)
        {
            m_notifyIcon.Visible = showInTray;
            m_notifyIcon.Text = isUpdating ? UPDATING_TEXT : TEXT;
        }

        public void Dispose()
        {
            // Unhooking first keeps the shutdown handler from disposing the icon a second time.
            Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
            m_notifyIcon.Visible = false;
            m_notifyIcon.Dispose();
        }

        private static System.Drawing.Icon LoadIcon()
        {
            try
            {
                using (Stream stream = Application.GetResourceStream(ImageUtil.GetUri(Galvitix.Core.Utils.Image.Icon)).Stream)
                {
                    return new System.Drawing.Icon(stream);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and turned into a null icon, so a missing or unreadable
                // resource never stops the element from being built.
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to load the notification area icon", ex);
                }
                return null;
            }
        }

        private void NotifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (MouseDoubleClick != null)
            {
                // The WPF arguments always report the left button and the current tick count,
                // whatever button WinForms saw.
                MouseDoubleClick(this, new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left));
            }
        }

        private void NotifyIcon_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Right || ContextMenu == null)
            {
                return;
            }

            // MousePoint opens the menu at the cursor, where the icon was clicked.
            ContextMenu.Placement = PlacementMode.MousePoint;
            ContextMenu.IsOpen = true;
        }

        private void NotifyIcon_BalloonTipClosed(object sender, EventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(BalloonTipClosedEvent, this));
        }

        private void NotifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(BalloonTipClickEvent, this));
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            Dispose();
        }
    }
}
