namespace Galvitix.Core.Client.Controls.NotifyIcon
{
    /// <summary>
    /// The icon of a balloon tip
    /// </summary>
    internal enum NotifyBalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }
}
