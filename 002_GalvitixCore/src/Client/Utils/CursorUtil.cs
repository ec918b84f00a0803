using System.Windows.Input;

namespace Galvitix.Core.Client.Utils
{
    /// <summary>
    /// The cursors of dragging a picture out of the preview: an open hand over it, a closed one
    /// while it is held.
    /// </summary>
    internal static class CursorUtil
    {
        public static Cursor OpenHand
        {
            get { return Cursors.Hand; }
        }

        public static Cursor ClosedHand
        {
            get { return Cursors.SizeAll; }
        }
    }
}
