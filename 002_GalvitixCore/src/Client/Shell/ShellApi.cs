using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Galvitix.Core.Client.Shell
{
    /// <summary>
    /// The Windows calls the windows, the docking and the desktop use.
    /// </summary>
    internal static class ShellApi
    {
        private const int MONITOR_DEFAULTTONEAREST = 2;

        /// <summary>
        /// The message another instance sends to bring this one forward; registered under the
        /// same name as the executable's MutexUtil registers it.
        /// </summary>
        public static readonly uint WM_SHOWFIRSTINSTANCE = RegisterWindowMessage("09fb3ef1-ec76-4e9c-b5e0-6b185914422f");

        #region Native structures

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public Win32Point Reserved;
            public Win32Point MaxSize;
            public Win32Point MaxPosition;
            public Win32Point MinTrackSize;
            public Win32Point MaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int Size;
            public RECT Monitor;
            public RECT Work;
            public int Flags;
        }

        #endregion

        #region Native functions

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint RegisterWindowMessage(string message);

        [DllImport("shell32.dll")]
        public static extern uint SHAppBarMessage(int message, ref APPBARDATA data);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hwnd, int index, int newLong);

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(ref Win32Point point);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int SystemParametersInfo(int action, int param, string value, int winIni);

        [DllImport("user32.dll", EntryPoint = "GetWindowPlacement")]
        private static extern bool NativeGetWindowPlacement(IntPtr hwnd, ref WINDOWPLACEMENT placement);

        /// <summary>
        /// Windows' default handling of a message; for a hit test, the code a window's own hit
        /// test starts from.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr DefWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr monitor, ref MONITORINFO info);

        #endregion

        #region Methods

        public static WINDOWPLACEMENT GetWindowPlacement(IntPtr hwnd)
        {
            var placement = new WINDOWPLACEMENT { Length = Marshal.SizeOf(typeof(WINDOWPLACEMENT)) };
            NativeGetWindowPlacement(hwnd, ref placement);
            return placement;
        }

        /// <summary>
        /// Answers WM_GETMINMAXINFO so that a maximized borderless window covers the work area of
        /// its monitor, not the whole monitor and not the taskbar.
        /// </summary>
        public static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            var minMaxInfo = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            if (monitor != IntPtr.Zero)
            {
                var monitorInfo = new MONITORINFO { Size = Marshal.SizeOf(typeof(MONITORINFO)) };
                GetMonitorInfo(monitor, ref monitorInfo);
                RECT work = monitorInfo.Work;
                RECT area = monitorInfo.Monitor;
                minMaxInfo.MaxPosition.X = Math.Abs(work.Left - area.Left);
                minMaxInfo.MaxPosition.Y = Math.Abs(work.Top - area.Top);
                minMaxInfo.MaxSize.X = Math.Abs(work.Right - work.Left);
                minMaxInfo.MaxSize.Y = Math.Abs(work.Bottom - work.Top);
            }

            Marshal.StructureToPtr(minMaxInfo, lParam, true);
        }

        /// <summary>
        /// The mouse position relative to the window's top left corner, in its own units.
        /// </summary>
        public static Point GetMousePosition(System.Windows.Window window)
        {
            var point = new Win32Point();
            GetCursorPos(ref point);
            return window.PointFromScreen(new Point(point.X, point.Y));
        }

        #endregion
    }
}
