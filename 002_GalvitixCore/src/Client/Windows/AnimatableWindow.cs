/*
 * Wraps a WPF Window so that showing, hiding, closing, minimizing, maximizing and restoring fade
 * Opacity over 200 ms when IsAnimated is set. The base call that really hides, closes or minimizes
 * runs in a Completed handler after the fade. Each handler unsubscribes itself because the two
 * animation objects are shared by all calls. The system menu and title-bar buttons reach the same
 * paths through the WndProc hook, and Escape reaches them through OnKeyDown when CloseOnEscape is
 * set. These members hide the base ones with new rather than overriding them, so calls through a
 * Window reference skip the animation.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Interop;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Windows
{
    internal class AnimatableWindow : Window
    {
        protected AnimationTimeline m_showAnimation;
        protected AnimationTimeline m_hideAnimation;
        public event Action OnBeforeClose;

        public bool IsAnimated { get; set; }
        public bool HideOnClose { get; set; }
        public bool CloseOnEscape { get; set; }

        /// <summary>
        /// Starts fully transparent, so a window shown by any other path stays invisible until a
        /// show animation runs or Opacity is set.
        /// </summary>
        public AnimatableWindow()
            : base()
        {
            Opacity = 0;
            IsAnimated = true;
            HideOnClose = false;
            CloseOnEscape = false;
            m_showAnimation = new DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(200)));
            m_hideAnimation = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(200)));
        }

        /// <summary>
        /// The window is made visible and the fade starts first, and base.Show runs once the fade
        /// completes. Without animation, Opacity is set to 1 directly.
        /// </summary>
        new public void Show()
        {
            Visibility = Visibility.Visible;

            if (IsAnimated)
            {
                m_showAnimation.Completed += Show_Completed;
                BeginAnimation(OpacityProperty, m_showAnimation);
            }
            else
            {
                Opacity = 1;
                base.Show();
            }
        }

        void Show_Completed(object sender, EventArgs e)
        {
            m_showAnimation.Completed -= Show_Completed;
            base.Show();
        }

        /// <summary>
        /// ShowDialog blocks, so the fade is started before base.ShowDialog rather than on
        /// completion.
        /// </summary>
        new public void ShowDialog()
        {
            if (IsAnimated)
            {
                BeginAnimation(OpacityProperty, m_showAnimation);
            }
            else
            {
                Opacity = 1;
            }
            base.ShowDialog();
        }

        new public void Hide()
        {
            if (GuiDispatcherUtil.InvokeMethod(Hide))
            {
                return;
            }

            // OnBeforeClose fires for Hide as well as Close, before any fade starts.
            if (OnBeforeClose != null)
            {
                OnBeforeClose();
            }
            if (IsAnimated)
            {
                m_hideAnimation.Completed += Hide_Completed;
                BeginAnimation(OpacityProperty, m_hideAnimation);
            }
            else
            {
                base.Hide();
            }
        }

        void Hide_Completed(object sender, EventArgs e)
        {
            m_hideAnimation.Completed -= Hide_Completed;
            base.Hide();
        }

        new public void Close()
        {
            if (GuiDispatcherUtil.InvokeMethod(Close))
            {
                return;
            }

            if (OnBeforeClose != null)
            {
                OnBeforeClose();
            }
            // As with Hide, the window stays open while it fades, and base.Close runs 200 ms
            // later.
            if (IsAnimated)
            {
                m_hideAnimation.Completed += Close_Completed;
                BeginAnimation(OpacityProperty, m_hideAnimation);
            }
            else
            {
                base.Close();
            }
        }

        void Close_Completed(object sender, EventArgs e)
        {
            m_hideAnimation.Completed -= Close_Completed;
            base.Close();
        }

        /// <summary>
        /// Setting the state while animated goes through the fade helpers, and reading goes
        /// straight to the base.
        /// </summary>
        new public WindowState WindowState
        {
            get
            {
                return base.WindowState;
            }
            set
            {
                if (!IsAnimated)
                {
                    base.WindowState = value;
                    return;
                }

                switch (value)
                {
                    case WindowState.Minimized:
                        Minimize();
                        break;
                    case WindowState.Normal:
                        Restore();
                        break;
                    case WindowState.Maximized:
                        Maximize();
                        break;
                    default:
                        base.WindowState = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Fades out, then minimizes. The window keeps Opacity 0 until Restore or Maximize fades it
        /// back in.
        /// </summary>
        void Minimize()
        {
            m_hideAnimation.Completed += Minimize_Completed;
            BeginAnimation(OpacityProperty, m_hideAnimation);
        }

        void Minimize_Completed(object sender, EventArgs e)
        {
            m_hideAnimation.Completed -= Minimize_Completed;
            base.WindowState = WindowState.Minimized;
        }

        void Maximize()
        {
            // Only a change away from minimized fades in, because only then was the window faded
            // out.
            if (WindowState == WindowState.Minimized)
            {
                base.WindowState = WindowState.Maximized;
                BeginAnimation(OpacityProperty, m_showAnimation);
            }
            else
            {
                base.WindowState = WindowState.Maximized;
            }
        }

        void Restore()
        {
            if (WindowState == WindowState.Minimized)
            {
                base.WindowState = WindowState.Normal;
                BeginAnimation(OpacityProperty, m_showAnimation);
            }
            else
            {
                base.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// With HideOnClose set, Escape hides the window instead of closing it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.Key == Key.Escape && CloseOnEscape)
            {
                if (HideOnClose)
                {
                    Hide();
                }
                else
                {
                    Close();
                }
            }
        }

        #region WinProcHook

        protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
        IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_SYSCOMMAND:
                    HandleSystemCommand(wParam, ref handled);
                    break;
            }

            return base.WndProc(hwnd, msg, wParam, lParam, ref handled);
        }

        /// <summary>
        /// Setting handled stops the default system handling so the animated version runs instead.
        /// SC_MOVE is blocked for borderless windows. SC_CLOSE goes through Hide or Close according
        /// to HideOnClose, whether animated or not.
        /// </summary>
        void HandleSystemCommand(IntPtr wParam, ref bool handled)
        {
            if (wParam == (IntPtr)SC_MINIMIZE)
            {
                if (IsAnimated)
                {
                    Minimize();
                    handled = true;
                }
            }
            else if (wParam == (IntPtr)SC_MAXIMIZE)
            {
                if (IsAnimated)
                {
                    Maximize();
                    handled = true;
                }
            }
            else if (wParam == (IntPtr)SC_RESTORE)
            {
                if (IsAnimated)
                {
                    Restore();
                    handled = true;
                }
            }
            else if (wParam == (IntPtr)SC_MOVE)
            {
                if (WindowStyle == WindowStyle.None)
                {
                    handled = true;
                }
            }
            else if (wParam == (IntPtr)SC_CLOSE)
            {
                if (HideOnClose)
                {
                    Hide();
                }
                else
                {
                    Close();
                }
                handled = true;
            }
        }

        #region Private fields

        /// <summary>
        /// Standard Win32 values for WM_SYSCOMMAND and the SC_ commands compared against wParam.
        /// </summary>
        const int WM_SYSCOMMAND = 0x0112;
        const int SC_CLOSE = 0xF060;
        const int SC_MAXIMIZE = 0xF030;
        const int SC_MINIMIZE = 0xF020;
        const int SC_RESTORE = 0xF120;
        const int SC_MOVE = 0xF010;

        #endregion Private fields

        #endregion WinProcHook
    }
}
