/*
 * Gaps, distances and clip lengths between axis-aligned boxes and segments. The box functions take
 * a centre position plus a BoundingBox whose Width and Height are full sizes, and compare centre
 * offsets against half-size sums per axis. LineSegmentsIntersectionPoint gates on
 * LinearAlgebra.LineSegmentIntersection and then solves the two line equations.
 * GetLineRectangleIntersectionAmount calls it once per rectangle edge to find where a segment
 * enters and leaves the rectangle.
 */
using DorleZa.Shared.Collision;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using BoundingBox = DorleZa.Shared.Collision.BoundingBox;

namespace DorleZa.Shared.Helpers
{
    public static class CollisionHelper
    {
        /// <summary>
        /// Signed gap per axis from box 1's facing edge to box 2's facing edge: positive when box 2
        /// lies at larger X (or Y), negative when at smaller; the X value is held in yOverlap and
        /// the Y value in xOverlap. Example: box 1 at x 0 and box 2 at x 5, both width 2: 5 − 1 − 0
        /// − 1 = 3; with box 2 at x −5 the result is −3.
        /// </summary>
        public static Vector2 GetCornerToCornerVector2(Vector2 position1, BoundingBox boundingBox1, Vector2 position2, BoundingBox boundingBox2)
        {
            float yOverlap;
            if (position1.X < position2.X)
            {
                yOverlap = position2.X - boundingBox2.Width / 2 - (position1.X) - (boundingBox1.Width / 2);
            }
            else
            {
                yOverlap = (position2.X) + boundingBox2.Width / 2 - (position1.X) + (boundingBox1.Width / 2);
            }

            float xOverlap;
            if (position1.Y < position2.Y)
            {
                xOverlap = position2.Y - boundingBox2.Height / 2 - (position1.Y) - (boundingBox1.Height / 2);
            }
            else
            {
                xOverlap = (position2.Y) + boundingBox2.Height / 2 - (position1.Y) + (boundingBox1.Height / 2);
            }

            return new Vector2(yOverlap, xOverlap);
        }

        /// <summary>
        /// Per-axis gaps between the boxes, negative where they overlap on that axis, signed
        /// towards box 2. When only one axis is separated only that gap is returned, and when both
        /// are, both. When the boxes overlap on both axes the axis with the smaller penetration is
        /// kept, both on a tie. Example: gaps (−1, −3) with box 2 up and right give (−1, 0).
        /// Math.Sign of a zero offset zeroes that component.
        /// </summary>
        public static Vector2 GetEdgeToEdgeVector2(Vector2 position1, BoundingBox boundingBox1, Vector2 position2, BoundingBox boundingBox2)
        {
            float halfTotalWidth = (boundingBox1.Width + boundingBox2.Width) / 2;
            float halfTotalHeight = (boundingBox1.Height + boundingBox2.Height) / 2;
            var resultPos = new Vector2(Math.Abs(position2.X - position1.X) - halfTotalWidth, Math.Abs(position2.Y - position1.Y) - halfTotalHeight);
            var dir = position2 - position1;
            if (resultPos.X < 0 && resultPos.Y >= 0)
            {
                return new Vector2(0, resultPos.Y * Math.Sign(dir.Y));
            }
            else if (resultPos.X >= 0 && resultPos.Y < 0)
            {
                return new Vector2(resultPos.X * Math.Sign(dir.X), 0);
            }
            else
            if (resultPos.X >= 0 && resultPos.Y >= 0)
            {
                return new Vector2(resultPos.X * Math.Sign(dir.X), resultPos.Y * Math.Sign(dir.Y));
            }
            else
            {
                if (resultPos.X > resultPos.Y)
                {
                    return new Vector2(resultPos.X * Math.Sign(dir.X), 0);
                }
                else if (resultPos.Y > resultPos.X)
                {
                    return new Vector2(0, resultPos.Y * Math.Sign(dir.Y));
                }
                else
                {
                    return new Vector2(resultPos.X * Math.Sign(dir.X), resultPos.Y * Math.Sign(dir.Y));
                }
            }
        }

        /// <summary>
        /// Returns −1 when the boxes overlap on both axes. When both axes are separated, the result
        /// is the straight gap between the nearest corners. Example: centres 5 apart in X and 4 in
        /// Y with combined half sizes 2 and 2 give (3, 2) and length √13 ≈ 3.61.
        /// </summary>
        public static float GetMinimumDistance(Vector2 position1, BoundingBox boundingBox1, Vector2 position2, BoundingBox boundingBox2)
        {
            Vector2 result = new Vector2(Math.Abs(position2.X - position1.X), Math.Abs(position2.Y - position1.Y));
            float halfTotalWidth = (boundingBox1.Width + boundingBox2.Width) / 2;
            float halfTotalHeight = (boundingBox1.Height + boundingBox2.Height) / 2;
            if (result.X < halfTotalWidth && result.Y >= halfTotalHeight)
            {
                result -= new Vector2(0, halfTotalHeight);
            }
            else if (result.X >= halfTotalWidth && result.Y < halfTotalHeight)
            {
                result -= new Vector2(halfTotalWidth, 0);
            }
            else if (result.X >= halfTotalWidth && result.Y >= halfTotalHeight)
            {
                result -= new Vector2(halfTotalWidth, halfTotalHeight);
            }
            else
            {
                return -1;
            }

            return result.Length();
        }

        public static Vector2? LineSegmentsIntersectionPoint(Vector2 ps1, Vector2 pe1, Vector2 ps2, Vector2 pe2)
        {
            // Get the segments' parameters.
            if (!LinearAlgebra.LineSegmentIntersection(ps1.X, ps1.Y, pe1.X, pe1.Y, ps2.X, ps2.Y, pe2.X, pe2.Y))
                return default;

            // Each line is written as a·x + b·y = c, with a and b being the two differences
            // computed here and c computed below as d12 and d34.
            float dx12 = pe1.Y - ps1.Y;
            float dy12 = ps1.X - pe1.X;

            float dx34 = pe2.Y - ps2.Y;
            float dy34 = ps2.X - pe2.X;

            // Solve the equations to get the intersection point.
            float denominator = (dx12 * dy34) - (dx34 * dy12);
            // A zero determinant means parallel or collinear lines, which have no single crossing
            // point.
            if (denominator == 0)
                return default;
            float d34 = (dx34 * ps2.X) + (dy34 * ps2.Y);
            float d12 = (dx12 * ps1.X) + (dy12 * ps1.Y);
            float inverseDenominator = 1 / denominator;
            // Cramer's rule gives the crossing point from the two line equations.
            float x = ((dy34 * d12) - (dy12 * d34)) * inverseDenominator;
            float y = ((dx12 * d34) - (dx34 * d12)) * inverseDenominator;
            return new Vector2(x, y);
        }

        public static float GetLineRectangleIntersectionAmount(Vector2 p1, Vector2 p2, RectangleF rect)
        {
            // Calculates the length of the part of
            // the line p1, p2 that lies within
            // the rectangle.
            // If no such part exists, returns 0.
            // If the line is entirely within the square,
            // it returns the length of the line.
            Vector2? result = null;

            Vector2 rectTopLeft = rect.TopLeft;
            Vector2 rectTopRight = rect.TopRight;
            Vector2 rectBottomRight = rect.BottomRight;
            Vector2 rectBottomLeft = rect.BottomLeft;

            // Edges are tried in the order top, right, bottom, left; res2 takes the first edge hit
            // and result only searches the edges after it, so each pair of crossed edges is found
            // once.
            var res2 = LineSegmentsIntersectionPoint(p1, p2, rectTopLeft, rectTopRight);
            if (res2.HasValue)
            {
                result = LineSegmentsIntersectionPoint(p1, p2, rectTopRight, rectBottomRight) ??
                         LineSegmentsIntersectionPoint(p1, p2, rectBottomRight, rectBottomLeft) ??
                         LineSegmentsIntersectionPoint(p1, p2, rectBottomLeft, rectTopLeft);
            }
            else
            {
                res2 = LineSegmentsIntersectionPoint(p1, p2, rectTopRight, rectBottomRight);
                if (res2.HasValue)
                {
                    result = LineSegmentsIntersectionPoint(p1, p2, rectBottomRight, rectBottomLeft) ??
                             LineSegmentsIntersectionPoint(p1, p2, rectBottomLeft, rectTopLeft);
                }
                else
                {
                    res2 = LineSegmentsIntersectionPoint(p1, p2, rectBottomRight, rectBottomLeft);
                    if (res2.HasValue)
                    {
                        result = LineSegmentsIntersectionPoint(p1, p2, rectBottomLeft, rectTopLeft);
                    }
                    else
                    {
                        res2 = LineSegmentsIntersectionPoint(p1, p2, rectBottomLeft, rectTopLeft);
                    }
                }
            }

            if (res2 == null)
            {
                // No intersection.
                // If the line is inside the rectangle,
                // return the line's entire length.
                // Otherwise return 0.
                return (rect.Contains(p1)) ? (float)Vector2.Distance(p1, p2) : 0;
            }

            if (result == null)
            {
                // The line intersects exactly one border.
                // Return the distance from p1 to this border.
                Vector2 contained = (rect.Contains(p1)) ? p1 : p2;
                // The single crossing is paired with whichever endpoint rect contains, p1 checked
                // first.
                return Vector2.Distance(res2.Value, contained);
            }

            // The line intersects two borders.
            // Return the distance between the two borders.
            return Vector2.Distance(res2.Value, result.Value);
        }
    }
}
