/*
 * Lays out the appbar message data sequentially, so the marshaller passes the fields in their
 * declared order. The constructors take Size from the caller and zero every other field except the
 * optional window handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Galvitix.Core.Client.Shell
{
    /// <summary>
    /// The data of an appbar message, see <see cref="ShellApi.SHAppBarMessage"/>
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct APPBARDATA
    {
        public uint Size;
        public IntPtr Hwnd;
        public uint CallbackMessage;
        public uint Edge;
        public RECT Rectangle;
        public int Param;

        public APPBARDATA(uint size)
            : this(size, IntPtr.Zero)
        {
        }

        public APPBARDATA(uint size, IntPtr hwnd)
        {
            Size = size;
            Hwnd = hwnd;
            CallbackMessage = 0;
            Edge = 0;
            Rectangle = new RECT();
            Param = 0;
        }
    }
}
