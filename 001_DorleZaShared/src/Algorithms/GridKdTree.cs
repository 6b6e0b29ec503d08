/*
 * Answers nearest-neighbour and rectangle queries with one array lookup. For each grid cell it
 * precomputes the points that the K2dTreeT range search returns for that cell grown by
 * maxDistance. Both queries read only the cell containing the query position, so results cover
 * only points within maxDistance of that cell. The points are fixed after construction.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Models;

namespace DorleZa.Shared.Algorithms
{
    public class GridKdTree<T>
    {
        public readonly K2dTreeT<T> KdTree;
        public readonly (Vector2 Point, T Data)[][] Grid;

        public readonly int Width;
        public readonly int Height;
        public readonly float GridScaleX;
        public readonly float GridScaleY;

        public GridKdTree(List<(Vector2, T)> points, Vector2 gridSize, float stepSize, float maxDistance)
        {
            KdTree = new K2dTreeT<T>(points);


            // Counts round to the nearest integer; stepX and stepY below are the resulting cell
            // sizes.
            int GridSizeX = (int)(gridSize.X / stepSize + 0.5f);
            int GridSizeY = (int)(gridSize.Y / stepSize + 0.5f);
            Grid = new (Vector2, T)[GridSizeX * GridSizeY][];
            Width = GridSizeX;
            Height = GridSizeY;
            GridScaleX = GridSizeX / gridSize.X;
            GridScaleY = GridSizeY / gridSize.Y;

            var stepX = gridSize.X / GridSizeX;
            var stepY = gridSize.Y / GridSizeY;

            for (int y = 0; y < GridSizeY; y++)
            {
                for (int x = 0; x < GridSizeX; x++)
                {
                    RectangleF area = new RectangleF(stepX * x, stepY * y, stepX, stepY);
                    // Growing each cell by maxDistance lets a query anywhere in the cell see
                    // points up to maxDistance outside it.
                    area.Inflate(maxDistance, maxDistance);

                    Grid[x + y * GridSizeX] = KdTree.RangeSearch(area).ToArray();
                }
            }
        }


        /// <summary>
        /// Scans the cell's precomputed array linearly, keeping the first of equally close points;
        /// it returns null when that array is empty. The point must lie in the grid area, because
        /// the cell index is not clamped.
        /// </summary>
        public (Vector2 Position, T Data)? FindNearestNeighbor(Vector2 point)
        {
            int gridChunkPointX = (int)(point.X * GridScaleX);
            int gridChunkPointY = (int)(point.Y * GridScaleY);

            var chunk = Grid[gridChunkPointX + gridChunkPointY * Width];

            int selected = -1;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < chunk.Length; i++)
            {
                float dist = Vector2.DistanceSquared(point, chunk[i].Point);
                if (dist < bestDistance)
                {
                    selected = i;
                    bestDistance = dist;
                }
                else 
                    continue;
            }

            if(selected == -1)
                return null;

            return chunk[selected];
        }

        /// <summary>
        /// Uses only the cell under the rectangle's centre, so rect should not reach more than
        /// maxDistance beyond that cell. Matches are appended to output.
        /// </summary>
        public void RangeSearch(RectangleF rect, List<T> output)
        {
            var center = rect.Center;

            int gridChunkPointX = (int)(center.X * GridScaleX);
            int gridChunkPointY = (int)(center.Y * GridScaleY);
            var chunk = Grid[gridChunkPointX + gridChunkPointY * Width];

            for (int i = 0; i < chunk.Length; i++)
            {
                if (rect.Contains(chunk[i].Point))
                {
                    output.Add(chunk[i].Data);
                }
            }
        }
    }
}
