namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// The button a MessageBox was closed with; Ok is 0.
    /// </summary>
    internal enum MessageBoxResult
    {
        Ok = 0,
        Cancel
    }
}
