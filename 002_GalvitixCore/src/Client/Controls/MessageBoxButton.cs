namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// The buttons a MessageBox shows.
    /// </summary>
    internal enum MessageBoxButton
    {
        Ok,
        OkCancel
    }
}
