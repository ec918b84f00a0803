namespace Galvitix.Core.Client.Shell
{
    /// <summary>
    /// The window messages the windows handle (WM_*)
    /// </summary>
    internal static class WindowMsg
    {
        public const int WM_GETMINMAXINFO = 0x24;
        public const int WM_WINDOWPOSCHANGING = 0x46;
        public const int WM_NCHITTEST = 0x84;
    }
}
