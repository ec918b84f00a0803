namespace Galvitix.Core.Controllers.Controls
{
    /// <summary>
    /// Where the lightbox shows: in a window on the left or right of the main window, or inside it.
    /// </summary>
    internal enum LightboxPosition
    {
        Left,
        Right,
        Internal
    }
}
