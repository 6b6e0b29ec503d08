/*
 * Buckets axis-aligned rectangles and their data into a fixed grid so that rectangle queries scan
 * only nearby buckets. The constructor adds each rectangle to every cell its bounds cover.
 * RangeSearch walks the cells the query covers and keeps the data of each stored rectangle that
 * intersects it. The contents are fixed after construction.
 */
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace DorleZa.Shared.Algorithms
{
    public class GridAabbTree<T>
    {
        public readonly List<(RectangleF, T)>[] Grid;

        public readonly int Columns;
        public readonly int Rows;
        public readonly float GridScaleX;
        public readonly float GridScaleY;

        public GridAabbTree(List<(RectangleF, T)> points, Vector2 gridSize, float stepSize)
        {
            // Cell counts round to the nearest integer: a 100-wide area with step 30 gives
            // (int)(3.33 + 0.5) = 3 columns, so cells are 33.3 wide and GridScaleX = 0.03.
            int GridSizeX = (int)(gridSize.X / stepSize + 0.5f);
            int GridSizeY = (int)(gridSize.Y / stepSize + 0.5f);
            Grid = new List<(RectangleF, T)>[GridSizeX * GridSizeY];
            Columns = GridSizeX;
            Rows = GridSizeY;
            GridScaleX = GridSizeX / gridSize.X;
            GridScaleY = GridSizeY / gridSize.Y;



            int gridLength = GridSizeX * GridSizeY;
            for (int i = 0; i < gridLength; i++)
            {
                Grid[i] = new List<(RectangleF, T)>();
            }

            foreach (var point in points)
            {
                var aabb = point.Item1;
                // Corner cells are clamped, so rectangles partly or wholly outside the area land
                // in edge cells instead of indexing past the array. In the example above, x from
                // 20 to 50 spans cells 0 and 1.
                var cornerX1 = MathHelper.Clamp((int)(aabb.X * GridScaleX), 0, GridSizeX - 1);
                var cornerX2 = MathHelper.Clamp((int)((aabb.X + aabb.Width) * GridScaleX), 0, GridSizeX - 1);
                var cornerY1 = MathHelper.Clamp((int)(aabb.Y * GridScaleY), 0, GridSizeY - 1);
                var cornerY2 = MathHelper.Clamp((int)((aabb.Y + aabb.Height) * GridScaleY), 0, GridSizeY - 1);

                for (int y = cornerY1; y <= cornerY2; y++)
                {
                    for (int x = cornerX1; x <= cornerX2; x++)
                    {
                        Grid[x + y * Columns].Add(point);
                    }
                }
            }   
        }

        /// <summary>
        /// output is a HashSet because a rectangle stored in several cells is met once per cell;
        /// the set keeps each data value once. Whatever output already holds is kept.
        /// </summary>
        public void RangeSearch(RectangleF rectangle, HashSet<T> output)
        {
            var cornerX1 = MathHelper.Clamp((int)(rectangle.X * GridScaleX), 0, Columns - 1);
            var cornerX2 = MathHelper.Clamp((int)((rectangle.X + rectangle.Width) * GridScaleX), 0, Columns - 1);
            var cornerY1 = MathHelper.Clamp((int)(rectangle.Y * GridScaleY), 0, Rows - 1);
            var cornerY2 = MathHelper.Clamp((int)((rectangle.Y + rectangle.Height) * GridScaleY), 0, Rows - 1);

            for (int y = cornerY1; y <= cornerY2; y++)
            {
                for (int x = cornerX1; x <= cornerX2; x++)
                {
                    List<(RectangleF, T)> list = Grid[x + y * Columns];
                    foreach ((var p, var data) in list)
                    {
                        if (rectangle.Intersects(p))
                        {
                            output.Add(data);
                        }
                    }
                }
            }
        }
    }
}
