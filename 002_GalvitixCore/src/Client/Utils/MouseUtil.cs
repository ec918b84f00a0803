/*
 * Maps a point inside a window to the hit-test code for its four-pixel-wide resize border, and
 * tests whether the mouse has moved a given number of pixels outside a window.
 */
using Galvitix.Core.Client.Shell;
using System.Windows;

namespace Galvitix.Core.Client.Utils
{
    internal static class MouseUtil
    {
        #region Public methods

        /// <summary>
        /// Left and right bands are tested before top and bottom, so corners take precedence over
        /// edges. For width 100 and height 50, x=98 falls in 96..99 and y=2 falls in 0..3, giving
        /// HTTOPRIGHT.
        /// </summary>
        public static MousePositionCodes GetPositionCode(int x, int y, int width, int height)
        {
            if ((0 <= x) && (x <= 3))
            {
                if ((0 <= y) && (y <= 3))
                    return MousePositionCodes.HTTOPLEFT;

                if ((height - 4 <= y) && (y <= height - 1))
                    return MousePositionCodes.HTBOTTOMLEFT;

                return MousePositionCodes.HTLEFT;
            }
            if ((width - 4 <= x) && (x <= width - 1))
            {
                if ((0 <= y) && (y <= 3))
                    return MousePositionCodes.HTTOPRIGHT;

                if ((height - 4 <= y) && (y <= height - 1))
                    return MousePositionCodes.HTBOTTOMRIGHT;

                return MousePositionCodes.HTRIGHT;
            }

            if ((0 <= y) && (y <= 3))
                return MousePositionCodes.HTTOP;

            if ((height - 4 <= y) && (y <= height - 1))
                return MousePositionCodes.HTBOTTOM;

            return MousePositionCodes.HTCLIENT;
        }

        public static bool IsMouseXPixelsAwayFromWindow(Window window, int pixels)
        {
            var mousePos = ShellApi.GetMousePosition(window);

            // True when the mouse lies beyond the 0..Width by 0..Height box widened by pixels on
            // every side.
            return (mousePos.X > window.Width + pixels) || (mousePos.X < -pixels) ||
                    (mousePos.Y > window.Height + pixels) || (mousePos.Y < -pixels);
        }

        #endregion
    }
}
