/*
 * Converts native window rectangles and screen working areas into System.Drawing rectangles for a
 * window docked to a screen edge, and picks the dock side and size limits. The two auto-hide
 * methods and RectangleFromParams all produce a strip dockSize thick along one edge, keeping the
 * full length of that edge. GetDockStateFromMouse reads the cursor to choose a side, or no docking
 * at all. Every member is static and keeps no state.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Galvitix.Core.Client.Shell;
using Rectangle=System.Drawing.Rectangle;

namespace Galvitix.Core.Client.Windows.Docking {
    internal static class DockHelper {
        /// <summary>
        /// Turns edge coordinates into origin plus size; for example Left 100 and Right 400 give
        /// Width 300.
        /// </summary>
        public static Rectangle RectangleFromRECT(Core.Client.Shell.RECT rect) {
            return new Rectangle(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
        }

        /// <summary>
        /// Keeps the rectangle's full length along the docked edge and cuts its thickness to
        /// dockSize, anchored to that edge. Example: Left 0, Right 1920, Right docking and dockSize
        /// 300 give X 1620 and Width 300. A position other than the four edges returns the full
        /// rectangle unchanged.
        /// </summary>
        public static Rectangle RectangleFromAutoHideRECT(Core.Client.Shell.RECT rect, DockingPosition dockingPosition, int dockSize) {
            Rectangle autoHideRectangle = new Rectangle(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);

            switch (dockingPosition) {
                case DockingPosition.Left: {
                    autoHideRectangle.Width = dockSize;
                    break;
                }
                case DockingPosition.Right: {
                    // For Right and Bottom the strip must end where the original ended, so the
                    // origin moves back by dockSize as well as the size shrinking.
                    autoHideRectangle.X = rect.Right - dockSize;
                    autoHideRectangle.Width = dockSize;
                    break;
                }
                case DockingPosition.Top: {
                    autoHideRectangle.Height = dockSize;
                    break;
                }
                case DockingPosition.Bottom: {
                    autoHideRectangle.Y = rect.Bottom - dockSize;
                    autoHideRectangle.Height = dockSize;
                    break;
                }
            }

            return autoHideRectangle;
        }

        /// <summary>
        /// Does the same trimming for a Rectangle that is already converted; the size computed from
        /// Right minus Left equals the input size, so the result starts as a copy.
        /// </summary>
        public static Rectangle RectangleFromAutoHideRectangle(Rectangle autoHideRectangle, DockingPosition dockingPosition, int dockSize) {
            Rectangle dockRectangle = new Rectangle(autoHideRectangle.Left, autoHideRectangle.Top, autoHideRectangle.Right - autoHideRectangle.Left, autoHideRectangle.Bottom - autoHideRectangle.Top);

            switch (dockingPosition) {
                case DockingPosition.Left: {
                    dockRectangle.Width = dockSize;
                    break;
                }
                case DockingPosition.Right: {
                    dockRectangle.X = autoHideRectangle.Right - dockSize;
                    dockRectangle.Width = dockSize;
                    break;
                }
                case DockingPosition.Top: {
                    dockRectangle.Height = dockSize;
                    break;
                }
                case DockingPosition.Bottom: {
                    dockRectangle.Y = autoHideRectangle.Bottom - dockSize;
                    dockRectangle.Height = dockSize;
                    break;
                }
            }

            return dockRectangle;
        }

        /// <summary>
        /// Uses WorkingArea, not Bounds, so the strip avoids space the taskbar takes. Example:
        /// working area Left 0, Width 1920, Right docking and dockSize 300 give X 1620. An unknown
        /// position yields an empty rectangle at the origin.
        /// </summary>
        public static Rectangle RectangleFromParams(Screen screen, DockingPosition dockingPosition, int dockSize) {
            switch (dockingPosition) {
                case DockingPosition.Left:
                {
                    return new Rectangle(screen.WorkingArea.Left, screen.WorkingArea.Top, dockSize, screen.WorkingArea.Height);
                }
                case DockingPosition.Right:
                {
                    return new Rectangle(screen.WorkingArea.Left + screen.WorkingArea.Width - dockSize, screen.WorkingArea.Top, dockSize, screen.WorkingArea.Height);
                }
                case DockingPosition.Top:
                {
                    return new Rectangle(screen.WorkingArea.Left, screen.WorkingArea.Top, screen.WorkingArea.Width, dockSize);
                }
                case DockingPosition.Bottom:
                {
                    return new Rectangle(screen.WorkingArea.Left, screen.WorkingArea.Top + screen.WorkingArea.Height - dockSize, screen.WorkingArea.Width, dockSize);
                }
                default: {
                    return new Rectangle();
                }
            }
        }

        /// <summary>
        /// The dock size is the window's thickness across the docked edge: width for side docks,
        /// height for top and bottom, truncated to int. The 300 is returned only for a position
        /// outside the four edges.
        /// </summary>
        public static int GetDockSizeFromWindow(Window window, DockingPosition dockingPosition) {
            int dockSize = 300;

            switch (dockingPosition) {
                case DockingPosition.Left:
                case DockingPosition.Right:
                {
                    dockSize = (int)window.ActualWidth;
                    break;
                }
                case DockingPosition.Top:
                case DockingPosition.Bottom: {
                    dockSize = (int)window.ActualHeight;
                    break;
                }
            }

            return dockSize;
        }

        /// <summary>
        /// Returns null when the cursor is in the middle third of the screen on both axes;
        /// otherwise the result is always Left or Right, never Top or Bottom.
        /// </summary>
        public static DockableWindowState GetDockStateFromMouse() {
            Win32Point point = new Win32Point();

            ShellApi.GetCursorPos(ref point);

            // The monitor under the cursor is chosen, so the coordinates below are made relative
            // to that monitor's bounds.
            Screen screen = Screen.FromPoint(new System.Drawing.Point(point.X, point.Y));
            DockableWindowState dockState = new DockableWindowState();

            dockState.Screen = screen;

            decimal x = point.X - screen.Bounds.Left;
            decimal y = point.Y - screen.Bounds.Top;

            // The value is a third of the screen size: on a 1920 wide screen it is 640, so the
            // centre zone lies strictly between x 640 and 1280.
            decimal halfCenterWidth = Decimal.Divide(screen.Bounds.Width, new decimal(3));
            decimal halfCenterHeight = Decimal.Divide(screen.Bounds.Height, new decimal(3));

            if ((x > halfCenterWidth) && (x < (halfCenterWidth * 2)) && (y > halfCenterHeight) && ((y < halfCenterHeight * 2))) {
                // We'll return null if the mouse is in the center, because we don't want to dock, we prefer a floater...                
                return null;
            }

            // Docks right when the cursor is nearer the right half. Example: Right 1920, Width
            // 1920, cursor X 1500 gives 420, which is below 960, so Right.
            if ((screen.Bounds.Right - point.X) < (screen.Bounds.Width / 2)) {
                dockState.DockingPosition = DockingPosition.Right;
            } else {
                dockState.DockingPosition = DockingPosition.Left;
            }

            return dockState;       
        }

        /// <summary>
        /// True only when one position is Left or Right and the other is Top or Bottom; two
        /// positions on the same axis or any unknown position give false.
        /// </summary>
        public static bool AreDockingPositionsVerticalToEachOther(DockingPosition firstPosition, DockingPosition secondPosition) {
            switch (firstPosition) {
                case DockingPosition.Left:
                case DockingPosition.Right: {
                        switch (secondPosition) {
                            case DockingPosition.Top:
                            case DockingPosition.Bottom:
                                return true;
                            default:
                                break;
                        }

                        return false;
                    }
                case DockingPosition.Top:
                case DockingPosition.Bottom:
                {
                    switch (secondPosition) {
                        case DockingPosition.Left:
                        case DockingPosition.Right:
                            return true;
                        default:
                            break;
                    }

                    return false;
                }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Caps the dock at three quarters of the working area. Convert.ToInt32 rounds halves to
        /// even, so a width of 1366 gives 1024.5 and then 1024. An unknown position returns 100.
        /// </summary>
        public static int GetMaxDockSizeWhenMoving(DockingPosition dockingPosition, Screen screen) {
            switch (dockingPosition) {
                case DockingPosition.Left:
                case DockingPosition.Right: {
                    return Convert.ToInt32((screen.WorkingArea.Width * 0.75));
                }
                case DockingPosition.Top:
                case DockingPosition.Bottom: {
                    return Convert.ToInt32((screen.WorkingArea.Height * 0.75));
                }
                default:
                    return 100;
            }
        }
    }
}
