/*
 * Spatial hash of points with attached data on a uniform grid. AddPoint and AddPoints store each
 * point in every cell within maxDistance of it, so a query that reads one cell sees all points
 * within that distance. With wrap set, the grid gains padding rings whose cells are the same
 * HashSet objects as interior cells, and points shift by PositionOffset before indexing. That lets
 * registrations near one edge appear in cells at the other. The *Wrap queries pair this layout
 * with wrap-around distances over GridAreaSizeX and GridAreaSizeY; the other queries index without
 * the offset.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorleZa.Shared.Algorithms
{
    public class GridTree<T>
    {
        /// <summary>
        /// Row-major cells with GridSizeX per row, padding included; padding entries alias interior
        /// sets.
        /// </summary>
        public readonly HashSet<(Vector2, T)>[] Grid;
        public readonly int GridSizeX;
        public readonly int GridSizeY;
        public readonly float GridScaleX;
        public readonly float GridScaleY;
        public readonly float BoxSizeX;
        public readonly float BoxSizeY;

        /// <summary>
        /// The distance around a point within which it is registered; both offsets equal
        /// maxDistance.
        /// </summary>
        public readonly float WidthOffset;
        public readonly float HeightOffset;

        /// <summary>
        /// Shift from area coordinates into padded cell space: padding cell count times box size,
        /// and zero without wrap.
        /// </summary>
        public readonly Vector2 PositionOffset;

        public readonly float GridAreaSizeXHalf;
        public readonly float GridAreaSizeYHalf;
        public readonly float GridAreaSizeX;
        public readonly float GridAreaSizeY;

        public readonly int PaddingX;
        public readonly int PaddingY;

        public readonly float MaxDistance;

        public readonly bool Wrapped;

        public GridTree(List<(Vector2, T)> points, Vector2 gridAreaSize, float stepSize, float maxDistance, bool wrap)
        {
            GridAreaSizeX = gridAreaSize.X;
            GridAreaSizeY = gridAreaSize.Y;

            GridAreaSizeXHalf = gridAreaSize.X * 0.5f;
            GridAreaSizeYHalf = gridAreaSize.Y * 0.5f;

            Wrapped = wrap;
            MaxDistance = maxDistance;

            int PaddingX_ = 0;
            int PaddingY_ = 0;
            if (wrap)
            {
                // Padding is maxDistance measured in whole cells: area 100, step 10 and
                // maxDistance 15 give cells of 10 and ceil(1.5) = 2 padding cells per side.
                PaddingX_ = (int)Math.Ceiling(maxDistance / (gridAreaSize.X / Math.Ceiling(gridAreaSize.X / stepSize)));
                PaddingY_ = (int)Math.Ceiling(maxDistance / (gridAreaSize.Y / Math.Ceiling(gridAreaSize.Y / stepSize)));
            }
            PaddingX = PaddingX_;
            PaddingY = PaddingY_;

            //The gird is actually smaller than we might think because we have stepSize for gridAreaSize but then also add
            //padding because of wrapping
            int GridSizeX_ = (int)Math.Ceiling(gridAreaSize.X / stepSize);
            int GridSizeY_ = (int)Math.Ceiling(gridAreaSize.Y / stepSize);

            // Continuing the example, the grid is 10 + 2 * 2 = 14 cells per side.
            int gridWithPaddingX = GridSizeX_ + (PaddingX_ * 2);
            int gridWithPaddingY = GridSizeY_ + (PaddingY_ * 2);

            Grid = new HashSet<(Vector2, T)>[gridWithPaddingX * gridWithPaddingY];
            GridSizeX = gridWithPaddingX;
            GridSizeY = gridWithPaddingY;
            // Scale uses the unpadded count, so it converts area units to cells (0.1 in the
            // example); padding enters only through PositionOffset.
            GridScaleX = GridSizeX_ / gridAreaSize.X;
            GridScaleY = GridSizeY_ / gridAreaSize.Y;

            // Only interior cells get new sets. Without wrap the padding is zero, so this covers
            // the whole grid; with wrap, the loops below fill the border.
            for (int y = PaddingY_; y < gridWithPaddingY - PaddingY_; y++)
            {
                for (int x = PaddingX_; x < gridWithPaddingX - PaddingX_; x++)
                {
                    Grid[x + y * gridWithPaddingX] = new HashSet<(Vector2, T)>();
                }
            }

            if (wrap)
            {
                //Top Padding
                for (int toppaddingY = 0; toppaddingY < PaddingY_; toppaddingY++)
                {
                    for (int toppaddingX = 0; toppaddingX < gridWithPaddingX; toppaddingX++)
                    {
                        var x_ = MathExtension.Mod((toppaddingX - PaddingX_), GridSizeX_) + PaddingX_;
                        var y_ = MathExtension.Mod((toppaddingY - PaddingY_), GridSizeY_) + PaddingY_;

                        // This stores a reference, so adding to a padding cell adds to the
                        // interior cell that MathExtension.Mod maps it to.
                        Grid[toppaddingX + toppaddingY * gridWithPaddingX] = Grid[x_ + y_ * gridWithPaddingX];
                    }
                }
                //BottomPadding
                for (int botpaddingY = PaddingY_ + GridSizeY_; botpaddingY < gridWithPaddingY; botpaddingY++)
                {
                    for (int botpaddingX = 0; botpaddingX < gridWithPaddingX; botpaddingX++)
                    {
                        var x_ = MathExtension.Mod((botpaddingX - PaddingX_), GridSizeX_) + PaddingX_;
                        var y_ = MathExtension.Mod((botpaddingY - PaddingY_), GridSizeY_) + PaddingY_;

                        Grid[botpaddingX + botpaddingY * gridWithPaddingX] = Grid[x_ + y_ * gridWithPaddingX];
                    }
                }

                //LeftPadding
                for (int leftPadY = PaddingY_; leftPadY < gridWithPaddingY - PaddingY_; leftPadY++)
                {
                    // Side padding covers only interior rows, because the top and bottom loops
                    // already span the full padded width, corners included.
                    for (int leftPadX = 0; leftPadX < PaddingX_; leftPadX++)
                    {
                        var x_ = MathExtension.Mod((leftPadX - PaddingX_), GridSizeX_) + PaddingX_;
                        var y_ = MathExtension.Mod((leftPadY - PaddingY_), GridSizeY_) + PaddingY_;

                        Grid[leftPadX + leftPadY * gridWithPaddingX] = Grid[x_ + y_ * gridWithPaddingX];
                    }
                }
                //Right padding
                for (int rightPadY = PaddingY_; rightPadY < gridWithPaddingY - PaddingY_; rightPadY++)
                {
                    for (int rightPadX = PaddingX_ + GridSizeX_; rightPadX < gridWithPaddingX; rightPadX++)
                    {
                        var x_ = MathExtension.Mod((rightPadX - PaddingX_), GridSizeX_) + PaddingX_;
                        var y_ = MathExtension.Mod((rightPadY - PaddingY_), GridSizeY_) + PaddingY_;

                        Grid[rightPadX + rightPadY * gridWithPaddingX] = Grid[x_ + y_ * gridWithPaddingX];
                    }
                }
            }




            BoxSizeX = gridAreaSize.X / GridSizeX_;
            BoxSizeY = gridAreaSize.Y / GridSizeY_;

            PositionOffset = new Vector2(
                BoxSizeX * PaddingX_,
                BoxSizeY * PaddingY_
            );

            WidthOffset = maxDistance;
            HeightOffset = maxDistance;

            if (points != null)
            {
                AddPoints(points);
            }
        }

        /// <summary>
        /// Applies the same registration as AddPoint to each entry.
        /// </summary>
        public void AddPoints(List<(Vector2 Point, T Data)> points)
        {
            float widthAddOn = WidthOffset;
            float heightAddOn = HeightOffset;

            foreach (var (point, data) in points)
            {
                var _point = point + PositionOffset;

                var cornerX1 = MathHelper.Clamp((int)((_point.X - widthAddOn) * GridScaleX), 0, GridSizeX - 1);
                var cornerX2 = MathHelper.Clamp((int)((_point.X + widthAddOn) * GridScaleX), 0, GridSizeX - 1);
                var cornerY1 = MathHelper.Clamp((int)((_point.Y - heightAddOn) * GridScaleY), 0, GridSizeY - 1);
                var cornerY2 = MathHelper.Clamp((int)((_point.Y + heightAddOn) * GridScaleY), 0, GridSizeY - 1);

                for (int y = cornerY1; y <= cornerY2; y++)
                {
                    for (int x = cornerX1; x <= cornerX2; x++)
                    {
                        Grid[x + y * GridSizeX].Add((point, data));
                    }
                }
            }
        }

        /// <summary>
        /// Registers the point in the square of cells covering point ± maxDistance after the
        /// PositionOffset shift, clamped to the grid. With the constructor figures, (5, 5) shifts
        /// to (25, 25) and spans 10 to 40, so cells 1 to 4 on each axis. Cell 1 is padding, so
        /// those entries land in the interior sets it aliases. The unshifted point is stored, so
        /// wrap queries compare area coordinates. Adding the same point and data twice has no
        /// effect, since cells are HashSets.
        /// </summary>
        public void AddPoint(Vector2 point, T data)
        {
            float widthAddOn = WidthOffset;
            float heightAddOn = HeightOffset;

            var _point = point + PositionOffset;

            var cornerX1 = MathHelper.Clamp((int)((_point.X - widthAddOn) * GridScaleX), 0, GridSizeX - 1);
            var cornerX2 = MathHelper.Clamp((int)((_point.X + widthAddOn) * GridScaleX), 0, GridSizeX - 1);
            var cornerY1 = MathHelper.Clamp((int)((_point.Y - heightAddOn) * GridScaleY), 0, GridSizeY - 1);
            var cornerY2 = MathHelper.Clamp((int)((_point.Y + heightAddOn) * GridScaleY), 0, GridSizeY - 1);

            for (int y = cornerY1; y <= cornerY2; y++)
            {
                for (int x = cornerX1; x <= cornerX2; x++)
                {
                    Grid[x + y * GridSizeX].Add((point, data));
                }
            }
        }

        /// <summary>
        /// Scans only the cell under the point, indexed without PositionOffset as on an unpadded
        /// grid, and keeps the strictly closest point. Ties keep whichever the HashSet yields
        /// first, and it returns null when the cell is empty.
        /// </summary>
        public (Vector2, T)? FindNearestNeighbor(Vector2 point)
        {
            var gridChunkPointX = (int)(point.X * GridScaleX);
            var gridChunkPointY = (int)(point.Y * GridScaleY);

            var defaultRet = (Vector2.Zero, default(T));

            bool found = false;
            (Vector2, T) returnPoint = defaultRet;
            float closestDistance = float.MaxValue;

            var points = Grid[gridChunkPointX + gridChunkPointY * GridSizeX];
            foreach ((var _p, var data) in points)
            {
                var p = _p;
                var dist = Vector2.DistanceSquared(point, p);
                if (dist >= closestDistance)
                    continue;

                found = true;
                returnPoint = (p, data);
                closestDistance = dist;
            }

            if (!found)
                return null;
            return returnPoint;
        }

        /// <summary>
        /// Reads only the cell under the rectangle's centre, so the rectangle should stay within
        /// maxDistance of that cell. Matches are appended to output.
        /// </summary>
        public void RangeSearch(RectangleF rect, List<T> output)
        {
            var center = rect.Center;

            int gridChunkPointX = (int)(center.X * GridScaleX);
            int gridChunkPointY = (int)(center.Y * GridScaleY);
            var points = Grid[gridChunkPointX + gridChunkPointY * GridSizeX];

            foreach ((var p, var data) in points)
            {
                if (rect.Contains(p))
                {
                    output.Add(data);
                }
            }
        }

        /// <summary>
        /// Plain squared-distance test against distanceSquare over the cell under the point,
        /// indexed without PositionOffset as in FindNearestNeighbor.
        /// </summary>
        public bool IsAnyPointInRange(Vector2 point, float distanceSquare)
        {
            int gridChunkPointX = (int)(point.X * GridScaleX);
            int gridChunkPointY = (int)(point.Y * GridScaleY);

            HashSet<(Vector2 p, T data)> points = Grid[gridChunkPointX + gridChunkPointY * GridSizeX];
            foreach ((var _pointPos, var data) in points)
            {
                var pointPos = _pointPos;
                if (Vector2.DistanceSquared(pointPos, point) <= distanceSquare)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shifts by PositionOffset to find the padded cell, then measures wrap-around distance. A
        /// point near the left edge therefore conflicts with one near the right edge when their
        /// wrapped distance is in range.
        /// </summary>
        public bool IsAnyPointInRangeWrap(Vector2 point, float distanceSquare)
        {
            int cellX = (int)((point.X + PositionOffset.X) * GridScaleX);
            int cellY = (int)((point.Y + PositionOffset.Y) * GridScaleY);

            var points = Grid[cellX + cellY * GridSizeX];

            foreach ((var _pointPos, var data) in points)
            {
                var pos = _pointPos;
                //Check X
                float xDiff = MathF.Abs(point.X - pos.X);
                if (xDiff > GridAreaSizeXHalf) xDiff = GridAreaSizeX - xDiff;
                //Check Y
                float yDiff = MathF.Abs(point.Y - pos.Y);
                if (yDiff > GridAreaSizeYHalf) yDiff = GridAreaSizeY - yDiff;


                if (xDiff * xDiff + yDiff * yDiff <= distanceSquare)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the smallest squared wrap-around distance from point to any point in its cell,
        /// or float.MaxValue when the cell is empty. Only points within maxDistance are sure to be
        /// in the cell, so a nearest point farther away may be missed.
        /// </summary>
        public float DistanceSqToClosestPointWrap(Vector2 point)
        {
            int cellX = (int)((point.X + PositionOffset.X) * GridScaleX);
            int cellY = (int)((point.Y + PositionOffset.Y) * GridScaleY);

            var points = Grid[cellX + cellY * GridSizeX];

            float best = float.MaxValue;
            foreach ((var _pointPos, var data) in points)
            {
                var pos = _pointPos;
                //Check X
                float xDiff = MathF.Abs(point.X - pos.X);
                if (xDiff > GridAreaSizeXHalf) xDiff = GridAreaSizeX - xDiff;
                //Check Y
                float yDiff = MathF.Abs(point.Y - pos.Y);
                if (yDiff > GridAreaSizeYHalf) yDiff = GridAreaSizeY - yDiff;

                float sum = xDiff * xDiff + yDiff * yDiff;
                if (best > sum)
                {
                    best = sum;
                }
            }

            return best;
        }
    }
}
