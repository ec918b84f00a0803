/*
 * A base WPF window that adds Win32 behaviour on top of System.Windows.Window: it notifies
 * subscribers when the window state or Topmost changes, can hide itself from Alt+Tab through its
 * extended window style, drags the window on left mouse down, and enforces MinWidth and MinHeight.
 * OnSourceInitialized captures the native handle, applies a pending ShowInAltTab value, and
 * installs WndProc as a message hook. State notifications reach OnMaximize, OnMinimize and
 * OnRestore either through the WindowState setter or, for changes made outside it, through
 * WM_WINDOWPOSCHANGING in HandleWindowPosChanging.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Galvitix.Core.Client.Shell;
using System.Runtime.InteropServices;
using Galvitix.Core.Client.Utils;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Client.Windows
{
    internal class Window : System.Windows.Window
    {
        /// <summary>
        /// The Win32 index used with GetWindowLong and SetWindowLong to read and write the extended
        /// window style.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        /// <summary>
        /// Backing delegates for the StateChanging and TopmostChanged events; each is null while
        /// nothing is subscribed.
        /// </summary>
        private Action<WindowState> stateChangingDelegate;
        private Action<bool> topMostChangedDelegate;

        public event Action<WindowState> StateChanging
        {
            add { this.stateChangingDelegate += value; }
            remove { this.stateChangingDelegate -= value; }
        }

        public event Action<bool> TopmostChanged
        {
            add { this.topMostChangedDelegate += value; }
            remove { this.topMostChangedDelegate -= value; }
        }
        
        #region Overrides

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Handle stays zero until this point, and ShowInAltTab can only change the native
            // style once it is set.
            if (this.Handle == IntPtr.Zero)
            {
                this.Handle = new WindowInteropHelper(this).Handle;
            }
            // If ShowInAltTab was set to false before the handle existed, only the flag was
            // stored, so it is applied again now that the style can be written.
            if (!this.m_showInAltTab)
            {
                this.ShowInAltTab = false; 
            }
            HwndSource source = HwndSource.FromHwnd(this.Handle);
            if (source != null)
            {
                // The hook sees each message for this window before WPF handles it.
                source.AddHook(new HwndSourceHook((this.WndProc)));
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // MoveOnMouseDown is true by default from the constructor.
            if (this.MoveOnMouseDown)
            {
                this.DoDragMove();
            }
        }

        #endregion

        #region Window State

        /// <summary>
        /// Because this property hides the base one with new, only code holding a reference of this
        /// type runs this setter; a reference typed as System.Windows.Window sets the base property
        /// directly and raises no StateChanging.
        /// </summary>
        public new WindowState WindowState
        {
            get { return base.WindowState; }
            set
            {
                try
                {
                    // PreviousWindowState is recorded even when the new value equals the current
                    // state.
                    this.PreviousWindowState = this.WindowState;
                    switch (value)
                    {
                    // For Maximized and Minimized the notification runs before the base state
                    // changes; for Normal the base state is set first and OnRestore receives the
                    // state captured beforehand, e.g. Maximized to Normal reports Normal.
                    case WindowState.Maximized:
                        this.OnMaximize();
                        break;
                    case WindowState.Minimized:
                        this.OnMinimize();
                        break;
                    case WindowState.Normal:
                        var fromState = this.WindowState;
                        base.WindowState = value;
                        this.OnRestore(fromState);
                        return;
                    }
                    base.WindowState = value;
                }
                catch (Exception ex)
                {
                    if (Log.Error())
                    {
                        Log.Error("Exception caught while trying to set WindowState on Window", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Subscribers are notified after the base value is set, on every assignment, even when the
        /// value does not change.
        /// </summary>
        public new bool Topmost
        {
            get { return base.Topmost; }
            set
            {
                base.Topmost = value;
                if (this.topMostChangedDelegate != null)
                {
                    this.topMostChangedDelegate(value);
                }
            }
        }

        #endregion

        #region Fields and Properties

        /// <summary>
        /// Defaults to true, so the native extended style is left alone unless the property is set
        /// to false.
        /// </summary>
        private bool m_showInAltTab = true;
        
        public bool MoveOnMouseDown { get; set; }
        public IntPtr Handle { get; private set; }
        public WindowState PreviousWindowState { get; private set; }

        public virtual bool ShowInAltTab
        {
            get { return this.m_showInAltTab; }
            set
            {
                this.m_showInAltTab = value;
                // Before the handle exists only the flag is stored; OnSourceInitialized applies it
                // later.
                if (this.Handle == IntPtr.Zero)
                {
                    return;
                }
                // The other bits of the extended style are kept: true clears bit 128 with a mask,
                // false sets it with an OR.
                int windowLong = ShellApi.GetWindowLong(Handle, GWL_EXSTYLE);
                if (value)
                {
                    ShellApi.SetWindowLong(this.Handle, GWL_EXSTYLE, windowLong & ~128);
                    return;
                }
                ShellApi.SetWindowLong(this.Handle, GWL_EXSTYLE, windowLong | 128);
            }
        }

        #endregion

        public Window()
        {
            this.MoveOnMouseDown = true;
            // The SizeChanged handler enforces the minimum size by restoring the previous size.
            this.SizeChanged += Window_SizeChanged;
        }

        protected virtual void OnMinimize()
        {
            if (stateChangingDelegate != null)
            {
                stateChangingDelegate(WindowState.Minimized);
            }
        }

        protected virtual void OnMaximize()
        {
            if (stateChangingDelegate != null)
            {
                stateChangingDelegate(WindowState.Maximized);
            }
        }

        /// <summary>
        /// Chooses the state to report. From Maximized it reports Normal; otherwise it reports
        /// Maximized if the window is currently maximized, e.g. fromState Minimized while
        /// WindowState is still Maximized, and Normal in every other case.
        /// </summary>
        protected virtual void OnRestore(WindowState fromState)
        {
            WindowState state2;
            if (fromState == WindowState.Maximized)
            {
                state2 = WindowState.Normal;
            }
            else if (this.WindowState == WindowState.Maximized)
            {
                state2 = WindowState.Maximized;
            }
            else
            {
                state2 = WindowState.Normal;
            }
            if (stateChangingDelegate != null)
            {
                stateChangingDelegate(state2);
            }
        }
        
        protected virtual void DoDragMove()
        {
            // DragMove requires the left button to be down, so it is only called while
            // Mouse.LeftButton is Pressed.
            if (System.Windows.Input.Mouse.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The check applies only when a positive minimum is set. For example, with
                // MinWidth 300 a resize from 320 to 250 sets Width back to 320.
                if ((e.NewSize.Width < this.MinWidth) && (this.MinWidth > 0.0))
                {
                    this.Width = e.PreviousSize.Width;
                }
                if ((e.NewSize.Height < this.MinHeight) && (this.MinHeight > 0.0))
                {
                    this.Height = e.PreviousSize.Height;
                }
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caugnt while trying to handle Window_SizeChanged in Window", ex);
                }
            }
        }

        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // This registered shell message is checked before the switch: a minimized window
                // is restored through the WindowState setter, so StateChanging is raised, and any
                // other window is only activated.
                if (((uint) msg) == ShellApi.WM_SHOWFIRSTINSTANCE)
                {
                    if (WindowState == WindowState.Minimized)
                    {
                        WindowState = WindowState.Normal;
                    }
                    else
                    {
                        Activate();
                    }
                }
                else
                {
                    switch (msg)
                    {
                        case WindowMsg.WM_GETMINMAXINFO:
                        {
                            // Marking the message handled keeps WPF's default processing from
                            // overriding the values ShellApi writes through lParam.
                            ShellApi.WmGetMinMaxInfo(hwnd, lParam);
                            handled = true;
                             break;
                        }

                        case WindowMsg.WM_WINDOWPOSCHANGING:
                        {
                            // Handled is left false, so WPF still processes the position change
                            // after the state check.
                            HandleWindowPosChanging(lParam);
                            break;
                        }

                        case WindowMsg.WM_NCHITTEST:
                        {
                            if (this.AllowsTransparency) // Transparent windows need an adjusted hit test value
                                return HandleNcHitTest(hwnd, msg, wParam, lParam, ref handled);

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(
                        string.Format(
                            "Exception caught inside Window.WndProc(), hwnd = '{0}, msg = '{1}', wParam = '{2}', lParam = '{3}'",
                            hwnd, msg, wParam, lParam), ex);
                }
            }
            // Every path that does not return a hit-test result returns zero, and the message is
            // marked handled only in the branches above.
            return IntPtr.Zero;
        }

        
        private void HandleWindowPosChanging(IntPtr lParam)
        {
            // The placement's show command can report a state that WPF's WindowState has not
            // reached yet; comparing the two finds changes made outside the WindowState setter.
            var windowPos = (WINDOWPOS) Marshal.PtrToStructure(lParam, typeof (WINDOWPOS));
            WINDOWPLACEMENT windowPlacement = ShellApi.GetWindowPlacement(this.Handle);
            switch (windowPlacement.ShowWindow)
            {
                case ShowWindow.MAXIMIZE:
                {
                    // A zero width or height in the new position skips the notification.
                    if(this.WindowState != WindowState.Maximized && windowPos.cx != 0 && windowPos.cy!= 0)
                    {
                        this.PreviousWindowState = this.WindowState;
                        OnMaximize();
                    }
                    break;

                }
                case ShowWindow.SHOWMINIMIZED:
                case ShowWindow.MINIMIZE:
                {
                    if(this.WindowState != WindowState.Minimized && windowPos.cx != 0 && windowPos.cy != 0 )
                    {
                        this.PreviousWindowState = this.WindowState;
                        OnMinimize();
                    }
                    break;
                }
                case ShowWindow.RESTORE:
                case ShowWindow.NORMAL:
                {
                    // A restore is reported only when leaving Maximized or Minimized, with the
                    // current WPF state passed as the state being left.
                    if(this.WindowState == WindowState.Maximized || this.WindowState == WindowState.Minimized)
                    {
                        if(windowPos.hwndAfter != IntPtr.Zero) // Only when the window actually changes state, not when for example another window is activated
                        {
                            this.PreviousWindowState = this.WindowState;
                            OnRestore(this.WindowState);
                        }
                    }
                    break;   
                }
            }
        }

        protected virtual IntPtr HandleNcHitTest(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // DefWindowProc supplies the default hit-test code, which is adjusted only when it
            // reports the client area of a transparent window that can be resized.
            var positionWithoutAdjustment = (MousePositionCodes)ShellApi.DefWindowProc(hwnd, msg, wParam, lParam).ToInt32();
            if (this.AllowsTransparency && positionWithoutAdjustment == MousePositionCodes.HTCLIENT)
            {
                if (this.ResizeMode == ResizeMode.CanResize || this.ResizeMode == ResizeMode.CanResizeWithGrip)
                {
                    // lParam holds screen coordinates, x in the low word and y in the high word;
                    // the cast to short and the arithmetic shift keep negative coordinates signed.
                    // For example, x 500 with Left 400 gives adjustedX 100 inside the window.
                    int adjustedX = (short) (((int) lParam) & 0xFFFF) - (int) this.Left;
                    int adjustedY = (((int) lParam) >> 16)- (int) this.Top;
                    positionWithoutAdjustment = MouseUtil.GetPositionCode(adjustedX, adjustedY, (int) this.ActualWidth,(int) this.ActualHeight);
                }
            }
            // HTNOWHERE returns zero with handled still false, so WPF handles the message itself;
            // any other code is returned and marks the message handled.
            if(positionWithoutAdjustment == MousePositionCodes.HTNOWHERE)
            {
                return IntPtr.Zero; 
            }
            handled = true;
            return (IntPtr) (int) positionWithoutAdjustment;
        }
    }
}
