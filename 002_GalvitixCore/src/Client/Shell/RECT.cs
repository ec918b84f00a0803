using System.Runtime.InteropServices;

namespace Galvitix.Core.Client.Shell
{
    /// <summary>
    /// A rectangle by its edges, in screen pixels (Win32 RECT)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
