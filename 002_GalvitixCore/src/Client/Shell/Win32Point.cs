using System.Runtime.InteropServices;

namespace Galvitix.Core.Client.Shell
{
    /// <summary>
    /// A point in screen pixels (Win32 POINT)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Win32Point
    {
        public int X;
        public int Y;
    }
}
