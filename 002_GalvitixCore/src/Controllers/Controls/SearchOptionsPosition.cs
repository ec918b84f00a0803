namespace Galvitix.Core.Controllers.Controls
{
    /// <summary>
    /// Where the search options show: in a window on the left or right of the main window, or inside it.
    /// </summary>
    internal enum SearchOptionsPosition
    {
        Left,
        Right,
        Internal
    }
}
