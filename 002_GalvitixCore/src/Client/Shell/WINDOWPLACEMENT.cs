using System.Runtime.InteropServices;

namespace Galvitix.Core.Client.Shell
{
    /// <summary>
    /// The show state and positions of a window
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WINDOWPLACEMENT
    {
        public int Length;
        public int Flags;
        public ShowWindow ShowWindow;
        public Win32Point MinPosition;
        public Win32Point MaxPosition;
        public RECT NormalPosition;
    }
}
