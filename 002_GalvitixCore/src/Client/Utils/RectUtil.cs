/*
 * Separates overlapping rectangles horizontally, editing the given list in place and returning
 * that same list. Each pass finds the first pair of unequal rectangles that overlap by more than
 * 0.1 in both directions. It pulls back the edge of each one that lies on the overlap by half the
 * overlap width, stores both, and starts a new pass. Passes stop once no such pair is found.
 * Vertical extents never change.
 */
using System.Collections.Generic;
using System.Windows;

namespace Galvitix.Core.Client.Utils
{
    static class RectUtil
    {
        public static List<Rect> SubtractRects(List<Rect> rectangles)
        {
            // Stays true while the last pass changed a pair, so the scan restarts from the top.
            bool contains = true;

            // Any exception ends the work silently, and the list is returned as far as it was
            // edited.
            try
            {
                while (contains)
                {
                    contains = false;

                    for (int i = 0; i < rectangles.Count; i++)
                    {
                        for (int j = 0; j < rectangles.Count; j++)
                        {
                            var rect = rectangles[i];
                            // Equal rectangles, including a rectangle compared with itself, are
                            // never separated.
                            if (rect.Equals(rectangles[j]))
                            {
                                continue;
                            }

                            if (rectangles[i].IntersectsWith(rectangles[j]))
                            {
                                var intersect = rectangles[i];
                                intersect.Intersect(rectangles[j]);

                                // Overlaps of 0.1 or less are ignored; after trimming, neighbours
                                // share an edge, which IntersectsWith still reports as
                                // intersecting with zero width, and this check lets the loop end.
                                if (intersect.Width <= 0.1 || intersect.Height <= 0.1)
                                {
                                    continue;
                                }

                                // first round the rectangle
                                Rect rect1 = rectangles[i];
                                // Example: A = (0,0,100,50) and B = (80,0,100,50) overlap in
                                // (80,0,20,50); A's right edge matches, so A narrows to width 90,
                                // and B's left edge matches, so B moves to X 90 with width 90.
                                if (rect1.X == intersect.X)
                                {
                                    rect1.X = rect1.X + intersect.Width / 2.0;
                                    rect1.Width = rect1.Width - intersect.Width / 2.0;
                                }

                                if (rect1.Right == intersect.Right)
                                {
                                    // If trimming would leave no width, the list is returned at
                                    // once with this pair unchanged.
                                    if (rect1.Width - intersect.Width / 2.0 <= 0)
                                    {
                                        return rectangles;
                                    }
                                    rect1.Width = rect1.Width - intersect.Width / 2.0;
                                }

                                Rect rect2 = rectangles[j];

                                if (rect2.X == intersect.X)
                                {
                                    rect2.X = rect2.X + intersect.Width / 2.0;
                                    rect2.Width = rect2.Width - intersect.Width / 2.0;
                                }

                                if (rect2.Right == intersect.Right)
                                {
                                    rect2.Width = rect2.Width - intersect.Width / 2.0;
                                }

                                contains = true;

                                // Rect is a struct, so the edits above were made on copies and
                                // only take effect once stored back.
                                rectangles[i] = rect1;
                                rectangles[j] = rect2;

                                break;
                            }
                        }
                        if (contains)
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            return rectangles;
        }
    }
}
