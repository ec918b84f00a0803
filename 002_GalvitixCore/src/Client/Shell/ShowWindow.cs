namespace Galvitix.Core.Client.Shell
{
    /// <summary>
    /// How a window is shown (SW_*)
    /// </summary>
    internal enum ShowWindow
    {
        NORMAL = 1,
        SHOWMINIMIZED = 2,
        MAXIMIZE = 3,
        MINIMIZE = 6,
        RESTORE = 9
    }
}
