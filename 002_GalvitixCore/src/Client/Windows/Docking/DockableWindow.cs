using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Galvitix.Core.Client.Utils;
using Galvitix.Core.Logging;
using Rectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;

namespace Galvitix.Core.Client.Windows.Docking
{
    /// <summary>
    /// A window that either floats or docks to a screen edge as an appbar, which keeps the other
    /// windows off the space it takes. A docked window can hide itself to a thin strip, shown
    /// again while the mouse is on it. Dragging the window docks it to the edge the mouse is
    /// nearest to, or floats it when the mouse is let go in the middle of the screen.
    /// </summary>
    internal class DockableWindow : AnimatableWindow
    {
        #region Constants

        /// <summary>
        /// The thickness, in pixels, of a hidden auto-hide window
        /// </summary>
        private const int AUTO_HIDE_STRIP_SIZE = 4;

        /// <summary>
        /// How far, in pixels, the mouse must be from a shown auto-hide window to hide it
        /// </summary>
        private const int AUTO_HIDE_MOUSE_DISTANCE = 10;

        private const int WM_ACTIVATE = 0x0006;
        private const int WM_WINDOWPOSCHANGED = 0x0047;
        private const int ABN_POSCHANGED = 1;

        #endregion

        #region Fields

        private readonly DispatcherTimer m_autoHideTimer;
        private AppBar m_appBar;
        private bool m_isDocked;
        private bool m_isMoving;
        private bool m_isApplyingBounds;
        private bool m_isAutoHidden;
        private double m_minWidth;
        private double m_minHeight;
        private UIElement m_autoHideWindowContent;
        private object m_content;

        #endregion

        #region Events

        /// <summary>
        /// Raised once the window docked
        /// </summary>
        public event Action<DockingPosition> DockChanged;

        /// <summary>
        /// Raised while the window is dragged, with the edge it docks to if let go there
        /// </summary>
        public event Action<DockingPosition> MoveDockChanged;

        public event Action AutoHideShow;
        public event Action AutoHideHide;

        #endregion

        #region Constructors

        public DockableWindow(bool isDocked, DockableWindowState dockState, FloatingWindowState floatState)
        {
            DockState = dockState ?? new DockableWindowState();
            FloatState = floatState ?? new FloatingWindowState();
            m_isDocked = isDocked;

            WindowStartupLocation = WindowStartupLocation.Manual;
            ApplyFloatState();

            m_autoHideTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            m_autoHideTimer.Tick += AutoHideTimer_Tick;

            StateChanging += DockableWindow_StateChanging;
            StateChanged += DockableWindow_StateChanged;
            LocationChanged += DockableWindow_LocationChanged;
            SizeChanged += DockableWindow_SizeChanged;
            Closed += DockableWindow_Closed;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets whether the window is docked; false while it is minimized or maximized
        /// </summary>
        public bool IsDocked
        {
            get { return m_isDocked && WindowState == WindowState.Normal; }
        }

        public bool IsAutoHide
        {
            get { return IsDocked && DockState.IsAutoHide; }
        }

        /// <summary>
        /// Gets or sets whether an auto-hide window stays shown, whatever the mouse does
        /// </summary>
        public bool IsAutoHideSuspended { get; set; }

        /// <summary>
        /// Gets the edge the window docks, or last docked, to
        /// </summary>
        public DockingPosition DockingPosition
        {
            get { return DockState.DockingPosition; }
        }

        public DockableWindowState DockState { get; private set; }

        public FloatingWindowState FloatState { get; private set; }

        /// <summary>
        /// Sets whether the window stays on top while it floats
        /// </summary>
        public bool FloatTopmost
        {
            set
            {
                FloatState.Topmost = value;
                if (!m_isDocked && WindowState == WindowState.Normal)
                {
                    Topmost = value;
                }
            }
        }

        /// <summary>
        /// Sets what the window shows while it is hidden to a strip
        /// </summary>
        public UIElement AutoHideWindowContent
        {
            set { m_autoHideWindowContent = value; }
        }

        #endregion

        #region Public methods

        public void Dock()
        {
            Dock(DockState.DockingPosition, DockState.IsAutoHide);
        }

        public void Dock(bool autoHide)
        {
            Dock(DockState.DockingPosition, autoHide);
        }

        public void Dock(DockingPosition dockingPosition)
        {
            Dock(dockingPosition, DockState.IsAutoHide);
        }

        /// <summary>
        /// Leaves the edge and takes the floating position and size again.
        /// </summary>
        public void Float()
        {
            if (WindowState != WindowState.Normal)
            {
                m_isDocked = false;
                WindowState = WindowState.Normal;
            }

            Undock();
            ApplyFloatState();

            // Leaving the edge changes no window state, so the handlers of a restore to Normal
            // are told here that the window now floats.
            OnRestore(WindowState.Normal);
        }

        #endregion

        #region Overrides

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            try
            {
                m_appBar = new AppBar(Handle);
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to create the AppBar of DockableWindow. The window will only float.", ex);
                }
            }

            if (m_isDocked)
            {
                Dock();
            }
        }

        /// <summary>
        /// Dragging undocks the window; it docks to the edge the mouse is let go at, or floats
        /// where it was dropped when that is the middle of the screen.
        /// </summary>
        protected override void DoDragMove()
        {
            if (System.Windows.Input.Mouse.LeftButton != System.Windows.Input.MouseButtonState.Pressed || WindowState != WindowState.Normal)
            {
                return;
            }

            bool wasDocked = m_isDocked;
            double left = Left;
            double top = Top;

            m_isMoving = true;
            try
            {
                base.DoDragMove();
            }
            finally
            {
                m_isMoving = false;
            }

            DockableWindowState dockState = DockHelper.GetDockStateFromMouse();
            if (dockState != null)
            {
                if (!wasDocked || dockState.DockingPosition != DockingPosition || Left != left || Top != top)
                {
                    DockState.Screen = dockState.Screen;
                    Dock(dockState.DockingPosition, DockState.IsAutoHide);
                }
            }
            else
            {
                // Floats where it was dropped, at its floating size.
                FloatState.Left = Left;
                FloatState.Top = Top;
                Float();
            }
        }

        protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (m_appBar != null && m_isDocked && WindowState == WindowState.Normal)
            {
                // The appbar protocol: the shell is told of activation and moves, and says when
                // the space of the appbars changed.
                if (msg == WM_ACTIVATE)
                {
                    m_appBar.Activate();
                }
                else if (msg == WM_WINDOWPOSCHANGED)
                {
                    m_appBar.WindowPosChanged();
                }
                else if ((uint)msg == m_appBar.CallbackMessageID && wParam.ToInt32() == ABN_POSCHANGED && !DockState.IsAutoHide)
                {
                    ReserveEdge();
                }
            }

            return base.WndProc(hwnd, msg, wParam, lParam, ref handled);
        }

        #endregion

        #region Private methods

        private void Dock(DockingPosition dockingPosition, bool autoHide)
        {
            if (WindowState != WindowState.Normal)
            {
                WindowState = WindowState.Normal;
            }

            Undock();

            DockState.DockingPosition = dockingPosition;
            DockState.IsAutoHide = autoHide;
            m_isDocked = true;

            if (m_appBar == null)
            {
                // The window has no handle yet; it docks once it has one.
                return;
            }

            base.Topmost = true;
            if (autoHide)
            {
                // An auto-hide window takes no space from the others; the shell is only told it
                // is the edge's auto-hide bar.
                if (AppBar.IsDockingPositionAutoHidable(dockingPosition, Handle))
                {
                    m_appBar.SetAutoHideBar(dockingPosition, true);
                }
                SetBoundsInPixels(DockHelper.RectangleFromParams(DockScreen, dockingPosition, DockState.DockSize));
                m_autoHideTimer.Start();
            }
            else
            {
                m_appBar.New(DockScreen, dockingPosition, DockState.DockSize);
                SetBoundsInPixels(DockHelper.RectangleFromRECT(m_appBar.RECT));
            }

            if (DockChanged != null)
            {
                DockChanged(dockingPosition);
            }
        }

        /// <summary>
        /// Gives the edge back to the other windows.
        /// </summary>
        private void Undock()
        {
            m_autoHideTimer.Stop();
            ShowFromAutoHide(false);

            if (m_appBar != null && m_isDocked)
            {
                if (DockState.IsAutoHide)
                {
                    m_appBar.SetAutoHideBar(DockState.DockingPosition, false);
                }
                else
                {
                    m_appBar.Remove();
                }
            }

            m_isDocked = false;
        }

        /// <summary>
        /// Takes the window's edge again at its dock size, as the shell allows it now.
        /// </summary>
        private void ReserveEdge()
        {
            m_appBar.Resize(DockScreen, DockState.DockingPosition, DockState.DockSize);
            SetBoundsInPixels(DockHelper.RectangleFromRECT(m_appBar.RECT));
        }

        private Screen DockScreen
        {
            get
            {
                if (DockState.Screen != null)
                {
                    return DockState.Screen;
                }
                return Handle != IntPtr.Zero ? Screen.FromHandle(Handle) : Screen.PrimaryScreen;
            }
        }

        private void ApplyFloatState()
        {
            m_isApplyingBounds = true;
            try
            {
                Left = FloatState.Left;
                Top = FloatState.Top;
                Width = FloatState.Width;
                Height = FloatState.Height;
                base.Topmost = FloatState.Topmost;
            }
            finally
            {
                m_isApplyingBounds = false;
            }
        }

        /// <summary>
        /// Places the window on a rectangle in screen pixels.
        /// </summary>
        private void SetBoundsInPixels(Rectangle rectangle)
        {
            Matrix fromDevice = Matrix.Identity;
            PresentationSource source = PresentationSource.FromVisual(this);
            if (source != null && source.CompositionTarget != null)
            {
                fromDevice = source.CompositionTarget.TransformFromDevice;
            }

            Point topLeft = fromDevice.Transform(new Point(rectangle.Left, rectangle.Top));
            Point bottomRight = fromDevice.Transform(new Point(rectangle.Right, rectangle.Bottom));

            m_isApplyingBounds = true;
            try
            {
                Left = topLeft.X;
                Top = topLeft.Y;
                Width = Math.Max(bottomRight.X - topLeft.X, 0);
                Height = Math.Max(bottomRight.Y - topLeft.Y, 0);
            }
            finally
            {
                m_isApplyingBounds = false;
            }
        }

        private void HideToAutoHide()
        {
            if (m_isAutoHidden)
            {
                return;
            }

            m_isAutoHidden = true;
            m_content = Content;
            Content = m_autoHideWindowContent;

            // The strip is far thinner than the window's minimum size.
            m_minWidth = MinWidth;
            m_minHeight = MinHeight;
            MinWidth = 0;
            MinHeight = 0;

            Rectangle docked = DockHelper.RectangleFromParams(DockScreen, DockState.DockingPosition, DockState.DockSize);
            SetBoundsInPixels(DockHelper.RectangleFromAutoHideRectangle(docked, DockState.DockingPosition, AUTO_HIDE_STRIP_SIZE));

            if (AutoHideHide != null)
            {
                AutoHideHide();
            }
        }

        private void ShowFromAutoHide(bool raiseEvent)
        {
            if (!m_isAutoHidden)
            {
                return;
            }

            m_isAutoHidden = false;
            Content = m_content;
            SetBoundsInPixels(DockHelper.RectangleFromParams(DockScreen, DockState.DockingPosition, DockState.DockSize));
            MinWidth = m_minWidth;
            MinHeight = m_minHeight;

            if (raiseEvent && AutoHideShow != null)
            {
                AutoHideShow();
            }
        }

        #endregion

        #region Event handlers

        private void AutoHideTimer_Tick(object sender, EventArgs e)
        {
            if (!IsAutoHide)
            {
                return;
            }

            if (m_isAutoHidden)
            {
                if (IsMouseOver || !MouseUtil.IsMouseXPixelsAwayFromWindow(this, 0))
                {
                    ShowFromAutoHide(true);
                }
            }
            else if (!IsAutoHideSuspended && !IsMouseOver && MouseUtil.IsMouseXPixelsAwayFromWindow(this, AUTO_HIDE_MOUSE_DISTANCE))
            {
                HideToAutoHide();
            }
        }

        /// <summary>
        /// A docked window gives its edge back while it is minimized or maximized, and remembers
        /// that it was docked.
        /// </summary>
        private void DockableWindow_StateChanging(WindowState windowState)
        {
            if (windowState == WindowState.Normal || !m_isDocked)
            {
                return;
            }

            if (windowState == WindowState.Minimized)
            {
                DockState.IsDockedPreMin = true;
            }
            else if (windowState == WindowState.Maximized)
            {
                DockState.IsDockedPreMax = true;
            }

            Undock();
        }

        /// <summary>
        /// Back from minimized or maximized, the window docks again when it was docked before.
        /// </summary>
        private void DockableWindow_StateChanged(object sender, EventArgs e)
        {
            DockState.WindowState = WindowState;
            if (WindowState != WindowState.Normal)
            {
                return;
            }

            bool dockAgain = (PreviousWindowState == WindowState.Minimized && DockState.IsDockedPreMin)
                || (PreviousWindowState == WindowState.Maximized && DockState.IsDockedPreMax);
            DockState.IsDockedPreMin = false;
            DockState.IsDockedPreMax = false;

            if (dockAgain)
            {
                Dock();
            }
            else if (!m_isDocked)
            {
                ApplyFloatState();
            }
        }

        private void DockableWindow_LocationChanged(object sender, EventArgs e)
        {
            if (m_isMoving)
            {
                DockableWindowState dockState = DockHelper.GetDockStateFromMouse();
                if (dockState != null && MoveDockChanged != null)
                {
                    MoveDockChanged(dockState.DockingPosition);
                }
                return;
            }

            if (!m_isDocked && !m_isApplyingBounds && WindowState == WindowState.Normal)
            {
                FloatState.Left = Left;
                FloatState.Top = Top;
            }
        }

        /// <summary>
        /// Resizing a docked window changes its dock size, up to three quarters of the screen;
        /// resizing a floating one changes its floating size.
        /// </summary>
        private void DockableWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (m_isApplyingBounds || m_isMoving || m_isAutoHidden || WindowState != WindowState.Normal)
            {
                return;
            }

            if (!m_isDocked)
            {
                FloatState.Width = Width;
                FloatState.Height = Height;
                return;
            }

            int dockSize = Math.Min(DockHelper.GetDockSizeFromWindow(this, DockState.DockingPosition),
                                    DockHelper.GetMaxDockSizeWhenMoving(DockState.DockingPosition, DockScreen));
            if (dockSize == DockState.DockSize)
            {
                return;
            }

            DockState.DockSize = dockSize;
            if (m_appBar != null && !DockState.IsAutoHide)
            {
                ReserveEdge();
            }
        }

        private void DockableWindow_Closed(object sender, EventArgs e)
        {
            Undock();
        }

        #endregion
    }
}
