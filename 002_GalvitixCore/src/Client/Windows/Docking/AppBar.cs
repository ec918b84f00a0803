using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Galvitix.Core.Client.Shell;

namespace Galvitix.Core.Client.Windows.Docking
{
    /// <summary>
    /// Simple wrapper class around a hwnd that represents the win32 APPBAR shell windows extension
    /// </summary>
    internal class AppBar
    {
        /// <summary>
        /// The size of the APPBARDATA struct in bytes
        /// </summary>
        private static readonly uint m_msgSize = (uint)Marshal.SizeOf(new APPBARDATA());

        /// <summary>
        /// Rectangle that represents the AppBar rect
        /// </summary>
        private RECT m_rect;
        /// <summary>
        /// unique int to represent CallbackMessage
        /// </summary>
        private readonly uint m_callbackMessageID;
        /// <summary>
        /// Hwnd that represents the win32 APPBAR shell windows extension
        /// </summary>
        private readonly IntPtr m_hwnd;

        /// <summary>
        /// Event to listen to to know when APPBAR was resized.
        /// </summary>
        public event Action Resized;

        /// <summary>
        /// Construct Appbar object
        /// </summary>
        /// <param name="hwnd">Hwnd that represents the win32 APPBAR shell windows extension</param>
        public AppBar(IntPtr hwnd)
        {
            m_hwnd               = hwnd;
            // Registering a fresh GUID string yields a message ID unique to this instance, so two
            // AppBars in one process never share a callback message.
            m_callbackMessageID  = ShellApi.RegisterWindowMessage(Guid.NewGuid().ToString());
            // RegisterWindowMessage returns zero on failure, and a zero callback ID would make New
            // unusable, so construction fails early.
            if (m_callbackMessageID == 0)
            {
                throw new Exception("RegisterCallbackMessage failed - m_callbackMessageID == 0");
            }
        }

        /// <summary>
        /// Rectangle that represents the AppBar rect
        /// </summary>
        public RECT RECT
        {
            get {return m_rect;}
        }

        public uint CallbackMessageID
        {
            get {return m_callbackMessageID; }
        }

        /// <summary>
        /// Creates a new AppBar for the desired docking postion on the specified screen. If the desired dock preference
        /// is not available then it will attempt to find another position, or failing that, 
        /// then it will attempt to find a new screen
        /// </summary>
        /// <param name="screen">Screen on which to try and dock the AppBar</param>
        /// <param name="dockingPosition">Preferred docking position</param>
        /// <param name="dockSize">The dock width in pixels. Ignored if horizontal bar</param>
        /// <exception cref="Exception">Exception thrown if CallbackMessageID is 0</exception>
        public void New(Screen screen, DockingPosition dockingPosition, int dockSize)
        {
            // The check in the constructor should already prevent this, but New refuses to
            // register with the shell without a callback message.
            if (m_callbackMessageID == 0)
            {
                throw new Exception("CallbackMessageID is 0");
            }

            var msgData                     = new APPBARDATA(m_msgSize, m_hwnd);
            msgData.CallbackMessage         = m_callbackMessageID;

            // ABM_NEW returns zero when the shell will not register the window, for example when
            // the hwnd is already registered as an appbar.
            var res                         = ShellApi.SHAppBarMessage((int) ABMsg.ABM_NEW, ref msgData);
            var success                     = res != 0;

            if (success == false)
            {
                // If registration fails, the rectangle is left as it was and Resized is not
                // raised.
                return;
            }

            // The rectangle is only reserved after registration succeeds, because the shell
            // ignores QUERYPOS and SETPOS for an unregistered hwnd.
            Resize(screen, dockingPosition, dockSize);
        }

        /// <summary>
        /// Removes the AppBar losing all rectangle bounds. If you <see cref="New"/> again, you must call
        /// <see cref="Resize"/> first.
        /// </summary>
        public void Remove()
        {
            var msgData                     = new APPBARDATA(m_msgSize, m_hwnd);
            // Once removed, the shell gives the reserved screen area back to other windows, and
            // the stored m_rect no longer reflects a reservation.
            ShellApi.SHAppBarMessage((int) ABMsg.ABM_REMOVE, ref msgData);
        }

        /// <summary>
        /// Given a Rectangle representing the Appbar's rectanlge queries for a valid
        /// screen position for the desired docking position.
        /// </summary>
        /// <param name="dockingPosition">Desired docking position</param>
        /// <param name="appRect">Rectangle representing the portion of the screen to dock the desktop toolbar</param>
        /// <returns>An adjusted apRect that is valid</returns>
        private static RECT QueryPos(DockingPosition dockingPosition, RECT appRect, IntPtr handle)
        {
            var msgData     = new APPBARDATA(m_msgSize, handle);
            // The cast relies on the DockingPosition values matching the shell's ABE_ edge
            // constants.
            msgData.Edge    = (uint) dockingPosition;
            msgData.Rectangle = appRect;

            // The shell shrinks or moves the proposed rectangle so it avoids the taskbar and other
            // appbars, and writes the result back into msgData.
            ShellApi.SHAppBarMessage((int) ABMsg.ABM_QUERYPOS, ref msgData);
            return msgData.Rectangle;
        }

        /// <summary>
        /// Given a Rectangle representing the Appbar's current docking position it sets the docking position
        /// on the screen. Can fail because another hwnd also registered sets the docking position before this one
        /// could. If this fails either query for a new rect via the <see cref="QueryPos"/> method or change the rectangle
        /// yourself then call this method again.
        /// </summary>
        /// <param name="dockingPosition">Current docking position</param>
        /// <param name="appRect">Rectangle representing the Appbar's current rectangle</param>
        /// <returns>
        /// Returns a RECT that is altered if the <see cref="SetPos"/> failed to set a new position
        /// </returns>
        private RECT SetPos(DockingPosition dockingPosition, RECT appRect)
        {
            var msgData     = new APPBARDATA(m_msgSize, m_hwnd);
            msgData.Edge    = (uint) dockingPosition;
            msgData.Rectangle = appRect;

            // SETPOS can still adjust the rectangle if another appbar claimed space since
            // QUERYPOS, so the value the shell returns is the one kept.
            ShellApi.SHAppBarMessage((int) ABMsg.ABM_SETPOS, ref msgData);

            return msgData.Rectangle;
        }

        /// <summary>
        /// Brings the taskbar into adjustment for a specified appbar
        /// </summary>
        public void Activate()
        {
            var msgData                     = new APPBARDATA(m_msgSize, m_hwnd);
            ShellApi.SHAppBarMessage((int)ABMsg.ABM_ACTIVATE, ref msgData);
        }

        /// <summary>
        /// Notifies the system that the calling AppBar has changed its size or position.
        /// This function does not change the registration state of an appbar.
        /// </summary>
        public void WindowPosChanged()
        {
            var msgData                     = new APPBARDATA(m_msgSize, m_hwnd);
            ShellApi.SHAppBarMessage((int)ABMsg.ABM_WINDOWPOSCHANGED,ref msgData);
        }

        /// <summary>
        /// Sets the Appbar's auto-hide bar value
        /// </summary>
        /// <param name="dockingPosition">Desired DockingPosition</param>
        /// <param name="hideValue">If true will set the specified DockingPosition auto-hideable.</param>
        /// <returns>True if the auto-hide bar value was set</returns>
        public bool SetAutoHideBar(DockingPosition dockingPosition, bool hideValue)
        {
            var msgData                     = new APPBARDATA(m_msgSize, m_hwnd);
            msgData.Edge                    = (uint) dockingPosition;
            // The shell expects a 1 or 0 here rather than a managed bool.
            msgData.Param                   = (hideValue) ? 1 : 0;

            var res = ShellApi.SHAppBarMessage((int) ABMsg.ABM_SETAUTOHIDEBAR, ref msgData);
            return (res != 0);
        }

        /// <summary>
        /// Gets the <see cref="DockingPosition"/> auto-hide window handle
        /// </summary>
        /// <param name="dockingPosition">Desired DockingPosition</param>
        /// <returns>Window handle (in IntPtr) of the specified DockingPosition auto-hide bar or IntPtr.Zero if none</returns>
        public IntPtr GetAutoHideBar(DockingPosition dockingPosition)
        {
            var msgData                     = new APPBARDATA(m_msgSize, m_hwnd);
            msgData.Edge                    = (uint) dockingPosition;

            // The shell returns the hwnd of the auto-hide bar on that edge, or zero if there is
            // none, in the same result field.
            var ptr = (IntPtr) ShellApi.SHAppBarMessage((int) ABMsg.ABM_GETAUTOHIDEBAR, ref msgData);
            return ptr;
        }

        /// <summary>
        /// Returns true if this desired dockingPosition is auto-hideable
        /// </summary>
        /// <param name="dockingPosition">Desired DockingPosition</param>
        /// <param name="handle">The handle of the window you want to check</param>
        /// <returns></returns>
        public static bool IsDockingPositionAutoHidable(DockingPosition dockingPosition, IntPtr handle)
        {
            var msgData                     = new APPBARDATA(m_msgSize, handle);
            msgData.Edge                    = (uint) dockingPosition;

            // if != 0 then window is already auto-hide bar
            var res = (IntPtr)ShellApi.SHAppBarMessage((int)ABMsg.ABM_GETAUTOHIDEBAR, ref msgData);
            // The method returns true only when no window already holds the auto-hide slot on that
            // edge, because the shell allows one auto-hide bar per edge.
            return res == IntPtr.Zero;
        }

        /// <summary>
        /// Returns a combination <see cref="AppBarStates"/> consisting of the Taskbar's on top/auto-hide/always on top states
        /// </summary>
        /// <returns>A combination of <see cref="AppBarStates"/></returns>
        public AppBarStates GetTaskbarState()
        {
            // These taskbar queries use the constructor without an hwnd, because the message
            // concerns the taskbar, not this appbar.
            var msgData                     = new APPBARDATA(m_msgSize);
            var res                         = ShellApi.SHAppBarMessage((int) ABMsg.ABM_GETSTATE, ref msgData);
            return (AppBarStates) res;
        }

        /// <summary>
        /// Sets the Taskbar state
        /// </summary>
        /// <param name="state">A combination of <see cref="AppBarStates"/> bit flags that 
        /// lets you set the Taskbar state</param>
        public void SetTaskbarState(AppBarStates state)
        {
            var msgData = new APPBARDATA(m_msgSize);
            msgData.Param = (int)state;
            ShellApi.SHAppBarMessage((int)ABMsg.ABM_SETSTATE, ref msgData);
        }

        /// <summary>
        /// Gets the Taskbar state rectangle
        /// </summary>
        /// <param name="taskbarRect">The rectangle that will be filled by the method about the taskbar's state</param>
        public void GetTaskbarPos(out RECT taskbarRect)
        {
            var msgData = new APPBARDATA(m_msgSize);
            ShellApi.SHAppBarMessage((int)ABMsg.ABM_GETTASKBARPOS, ref msgData);
            taskbarRect = msgData.Rectangle;
        }

        /// <summary>
        /// Resizes/reinitializes the internal appbar rectangle. Must be done when you call the <see cref="Remove"/>
        /// method and then call the <see cref="New"/> method again.
        /// </summary>
        /// <param name="screen">Screen on which to try and dock the AppBar</param>
        /// <param name="dockingPosition">Preferred docking position</param>
        /// <param name="dockSize">The dock width in pixels. Ignored if horizontal bar</param>
        public void Resize(Screen screen, DockingPosition dockingPosition, int dockSize)
        {
            // The resize starts from the full screen bounds each time, so earlier shell
            // adjustments do not pile up across calls.
            m_rect                          = new RECT();
            m_rect.Top                      = screen.Bounds.Top;
            m_rect.Left                     = screen.Bounds.Left;
            m_rect.Right                    = screen.Bounds.Right;
            m_rect.Bottom                   = screen.Bounds.Bottom;

            switch (dockingPosition)
            {
                case DockingPosition.Left:
                    // Only the edge facing inward is moved. For example, a left dock of 200 on a
                    // screen starting at x=0 gives Left 0 and Right 200.
                    m_rect.Right            = screen.Bounds.Left + dockSize;
                    break;
                case DockingPosition.Right:
                    m_rect.Left             = screen.Bounds.Right - dockSize;
                    break;
                case DockingPosition.Top:
                    m_rect.Bottom           = screen.Bounds.Top + dockSize;
                    break;
                case DockingPosition.Bottom:
                    m_rect.Top              = screen.Bounds.Bottom - dockSize;
                    break;
            }

            // QueryPos may move the outer edge, for example past a taskbar, and may also clip the
            // thickness.
            m_rect = QueryPos(dockingPosition, m_rect, m_hwnd);

            switch (dockingPosition)
            {
                case DockingPosition.Left:
                    // The thickness is applied again from the adjusted outer edge. If the shell
                    // moved Left to 40, Right becomes 240, so the bar stays dockSize wide.
                    m_rect.Right            = m_rect.Left + dockSize;
                    break;
                case DockingPosition.Right:
                    m_rect.Left             = m_rect.Right - dockSize;
                    break;
                case DockingPosition.Top:
                    m_rect.Bottom           = m_rect.Top + dockSize;
                    break;
                case DockingPosition.Bottom:
                    m_rect.Top              = m_rect.Bottom - dockSize;
                    break;
            }

            // The rectangle is stored only after SETPOS returns, so RECT reflects what the shell
            // actually granted.
            m_rect = SetPos(dockingPosition, m_rect);

            // Listeners are notified after every successful sizing, including the first sizing
            // done by New.
            if (Resized != null)
            {
                Resized();
            }
        }

        /// <summary>
        /// Given a specified <see cref="DockingPosition"/>, <see cref="Screen"/> returns a RECT that specifies the dimensions of this 
        /// dockingPosition on the screen with the preassumption that a new appbar for this dockingPosition and screen
        /// has not been made. If it already exists then result is undefined. Size must me the height
        /// and width in pixels of this appbars dock bar.
        /// </summary>
        /// <param name="screen">Screen on which to try and dock the AppBar</param>
        /// <param name="dockingPosition">Preferred docking position</param>
        /// <param name="size">The width or height in pixels of this docking bar</param>
        /// <param name="handle"> </param>
        /// <returns>A RECT that represents the dimesions of the preassumed-to-be non existant appbar for the specified dock position and screen</returns>
        public static RECT GetOptionalRectangle(Screen screen, DockingPosition dockingPosition, int size, IntPtr handle)
        {
            var appRect                     = new RECT();
            appRect.Top                     = screen.Bounds.Top;
            appRect.Left                    = screen.Bounds.Left;
            appRect.Right                   = screen.Bounds.Right;
            appRect.Bottom                  = screen.Bounds.Bottom;

            switch (dockingPosition)
            {
                case DockingPosition.Left:
                    appRect.Right           = screen.Bounds.Left + size;
                    break;
                case DockingPosition.Right:
                    appRect.Left            = screen.Bounds.Right - size;
                    break;
                case DockingPosition.Top:
                    appRect.Bottom          = screen.Bounds.Top + size;
                    break;
                case DockingPosition.Bottom:
                    appRect.Top             = screen.Bounds.Bottom - size;
                    break;
            }

            // This uses the same query-then-reapply-size steps as Resize but never calls SETPOS,
            // so nothing is reserved and no instance state changes.
            appRect = QueryPos(dockingPosition, appRect, handle);

            switch (dockingPosition)
            {
                case DockingPosition.Left:
                    appRect.Right           = appRect.Left + size;
                    break;
                case DockingPosition.Right:
                    appRect.Left            = appRect.Right - size;
                    break;
                case DockingPosition.Top:
                    appRect.Bottom          = appRect.Top + size;
                    break;
                case DockingPosition.Bottom:
                    appRect.Top             = appRect.Bottom - size;
                    break;
            }
            return appRect;
        }
    }
}
