namespace Galvitix.Core.Client.Shell
{
    /// <summary>
    /// The hit-test codes a window answers WM_NCHITTEST with (HT*)
    /// </summary>
    internal enum MousePositionCodes
    {
        HTNOWHERE = 0,
        HTCLIENT = 1,
        HTLEFT = 10,
        HTRIGHT = 11,
        HTTOP = 12,
        HTTOPLEFT = 13,
        HTTOPRIGHT = 14,
        HTBOTTOM = 15,
        HTBOTTOMLEFT = 16,
        HTBOTTOMRIGHT = 17
    }
}
