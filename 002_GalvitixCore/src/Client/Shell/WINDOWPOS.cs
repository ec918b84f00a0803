using System;
using System.Runtime.InteropServices;

namespace Galvitix.Core.Client.Shell
{
    /// <summary>
    /// The position a window moves to, sent with WM_WINDOWPOSCHANGING
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WINDOWPOS
    {
        public IntPtr hwnd;
        public IntPtr hwndAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        public uint flags;
    }
}
