/*
 * Scatters points over a width × height rectangle so that no two lie too close, using a
 * GridTree<T> as a spatial index of accepted points. Each generator seeds a Random from
 * randomSeed, so the same arguments give the same output. Each accepted point goes into the grid
 * through AddPoint, and only the single cell under each candidate is queried. Generate and
 * Generate2 work with one spacing. Generate3, Generate4 and GenerateFinal draw a radius per point
 * from sizes and reject candidates whose circle meets an earlier one. The static
 * IsAnyPointInRange* helpers read the grid's public fields directly and treat each point's stored
 * float as a radius, or in IsAnyPointInRangeWrap as a squared distance bound.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorleZa.Shared.Algorithms
{
    public static class BlueNoiseGenerator
    {
        /// <summary>
        /// Dart throwing: a random candidate is accepted when no earlier point lies within spacing
        /// under wrap-around distance. The loop ends after size * 1024 rejections in a row, where
        /// size is the count of accepted points. Example: width = height = 100 and spacing = 5 give
        /// n = 400 and a cell step of 100 / 20 = 5, with points registered up to 5 units around
        /// them. outList is cleared first and receives points in acceptance order.
        /// </summary>
        public static void Generate(float width, float height, float spacing, List<Vector2> outList, int randomSeed)
        {
            outList.Clear();
            // Squared spacing, so the neighbour test needs no square root.
            float dSq = spacing * spacing;

            Random random = new Random(randomSeed);

            float area = width * height;
            float n = (area) / (spacing * spacing);

            float nEnd = n;

            float sizeMultiplier = MathF.Sqrt(nEnd);
            // For a square area the step width / sqrt(n) equals spacing. maxDistance = spacing
            // makes each point visible from every cell within spacing of it, so the single-cell
            // query finds all conflicts. The wrap flag adds padding cells shared with the opposite
            // edge.
            var tree = new GridTree<int>(null, new Vector2((float)width, (float)height), (float)width / sizeMultiplier, spacing, true);
            int size = 1;
            int emptySpotCounter = 0;

            // The first point is placed unconditionally, so the grid holds at least one point
            // before any test.
            Vector2 first = new Vector2((float)random.NextDouble() * width, (float)random.NextDouble() * height);
            tree.AddPoint(first, size);
            outList.Add(first);

            // The rejection limit grows with the point count, so a fuller area gets more tries
            // before it counts as saturated; each success resets the counter.
            while (emptySpotCounter < size * 1024)
            {
                Vector2 newPoint = new Vector2((float)random.NextDouble() * width, (float)random.NextDouble() * height);
                if (tree.IsAnyPointInRangeWrap(newPoint, dSq))
                {
                    emptySpotCounter++;
                    continue;
                }
                else
                {
                    size++;
                    // The stored data is the running count, so no two entries in a HashSet cell
                    // are equal.
                    tree.AddPoint(newPoint, size);
                    outList.Add(newPoint);
                    emptySpotCounter = 0;
                }
            }
        }

        /// <summary>
        /// Best-candidate sampling: one point is added per pass while i &lt; n, e.g. n = 400 gives
        /// 400 points after the first. Each new point is the best of size random candidates, where
        /// size is the current point count. A candidate's score is its wrapped squared distance to
        /// the nearest point in its cell, scaled by an x-dependent weight.
        /// </summary>
        public static void Generate2(float width, float height, float spacing, List<Vector2> outList, int randomSeed)
        {
            outList.Clear();
            float dSq = spacing * spacing;

            Random random = new Random(randomSeed);

            float area = width * height;
            float n = (area) / (spacing * spacing);

            float sizeMultiplier = MathF.Sqrt(n);

            // Cells are half the expected spacing and points register 16 * spacing around them, so
            // a candidate sees many neighbours; this grid has no padding.
            var tree = new GridTree<int>(null, new Vector2((float)width, (float)height), (float)width / sizeMultiplier * 0.5f, spacing * 16, false);
            int size = 1;

            Vector2 first = new Vector2((float)random.NextDouble() * width, (float)random.NextDouble() * height);
            tree.AddPoint(first, size);
            outList.Add(first);

            Vector2 sizeVector = new Vector2((float)width, (float)height);

            for (int i = 0; i < n; i++)
            {
                Vector2 bestPoint = Vector2.Zero;
                // Starts far below any score so the first candidate is always taken.
                float bestValue = int.MinValue;

                for (int j = 0; j < size; j++)
                {
                    var r1 = (float)random.NextDouble();
                    var r2 = (float)random.NextDouble();
                    Vector2 newPoint = new Vector2(r1, r2);
                    newPoint *= sizeVector;

                    // An empty cell returns float.MaxValue, so such a candidate outranks any
                    // measured one.
                    float tempValue = tree.DistanceSqToClosestPointWrap(newPoint);

                    // Weights the score by x: r1 = 0 multiplies by 100000, r1 = 0.5 by 50000.5 and
                    // r1 near 1 by almost 1. Candidates at small x therefore win unless one
                    // further right is far more isolated.
                    tempValue *= MathHelper.Lerp(100000, 1, r1);

                    // >= lets a later candidate with an equal score replace the earlier one.
                    if (tempValue >= bestValue)
                    {
                        bestValue = tempValue;
                        bestPoint = newPoint;
                    }

                    if (tempValue == float.MaxValue)
                        break;
                }

                size++;
                tree.AddPoint(bestPoint, size);
                outList.Add(bestPoint);
            }
        }

        /// <summary>
        /// Dart throwing with variable radii: each candidate takes a radius drawn uniformly from
        /// sizes. It is kept only if its circle meets no accepted circle under wrap-around
        /// distance. The loop stops after size consecutive failures, where size is one more than
        /// the number of accepted points. sizes must be non-empty, because Max throws on an empty
        /// array.
        /// </summary>
        public static void Generate3(float width, float height, float[] sizes, List<(Vector2 Point, float Size)> outList, int randomSeed)
        {
            outList.Clear();
            // Holds twice the largest radius, the farthest apart two centres can be while their
            // circles still touch; e.g. sizes {2, 3} give 6.
            float squaredMaximumSize = sizes.Max() *2;
            float[] squaredSizes = new float[sizes.Length];

            for (int i = 0; i < sizes.Length; i++)
            {
                squaredSizes[i] = sizes[i] * sizes[i];
            }
            //maximum possible overlap
            float dSq = squaredMaximumSize * squaredMaximumSize;

            Random random = new Random(randomSeed);

            float area = width * height;
            // Expected point count at that spacing; e.g. 120 × 120 with largest radius 3 gives
            // 14400 / 36 = 400.
            float n = (area) / (squaredMaximumSize * squaredMaximumSize);

            float sizeMultiplier = MathF.Sqrt(n);

            // The cell step is 0.75 * width / sqrt(n), 4.5 in that example. Each point registers
            // within twice the largest radius of itself, which covers every centre that could
            // overlap a candidate in the queried cell.
            var grid = new GridTree<float>(null, new Vector2(width, height), width / sizeMultiplier * 0.75f, squaredMaximumSize, true);
            int size = 1;
            int emptySpotCounter = 0;
            Vector2 newPoint;

            while (emptySpotCounter < size)
            {
                newPoint = new Vector2(random.NextSingle() * width, random.NextSingle() * height);
                var sizeIndex = random.Next(sizes.Length);
                var radius = sizes[sizeIndex];

                if (IsAnyPointInRangeWrap2(grid, newPoint, radius))
                {
                    emptySpotCounter++;
                    continue;
                }
                else
                {
                    size++;
                    // The radius is stored as the point's data so IsAnyPointInRangeWrap2 can add
                    // it to the candidate's radius.
                    grid.AddPoint(newPoint, radius);
                    outList.Add((newPoint, radius));
                    emptySpotCounter = 0;
                }
            }        
        }

        /// <summary>
        /// Fills the area one culling cell of about 16 units at a time. Each cell draws candidates
        /// until its run of consecutive failures reaches failsCounter * 1.33 + 8. Accepted circles
        /// go to the grid, to outList and to a per-pixel array used for an early rejection. wrap
        /// only sets whether the grid pads its edges; the overlap test, IsAnyPointInRange2,
        /// measures plain distance.
        /// </summary>
        public static void Generate4(float width, float height, float[] sizes, List<(Vector2 Point, float Size)> outList, int randomSeed, bool wrap = false)
        {

            outList.Clear();
            float squaredMaximumSize = sizes.Max() * 2;
            float[] squaredSizes = new float[sizes.Length];

            for (int i = 0; i < sizes.Length; i++)
            {
                squaredSizes[i] = sizes[i] * sizes[i];
            }
            //maximum possible overlap
            float dSq = squaredMaximumSize * squaredMaximumSize;

            Random random = new Random(randomSeed);

            float area = width * height;
            float n = (area) / (squaredMaximumSize * squaredMaximumSize);

            float sizeMultiplier = MathF.Sqrt(n);

            var grid = new GridTree<float>(null, new Vector2(width, height), width / sizeMultiplier * 0.75f, squaredMaximumSize,wrap);

            //For early culling
            int targetWidth = (int)Math.Ceiling(width);
            int targetHeight = (int)Math.Ceiling(height);
            // One float per integer pixel, holding the radius of the point accepted in that pixel,
            // or 0.
            float[] targetArray = new float[targetWidth * targetHeight];
            //For early culling
            int cullingGridSize = 16; // This is the size of a single grid square. It should be bigger than the biggest ripple size.
            // E.g. width 100 gives ceil(6.25) = 7 columns and stepX = 100 / 7 ≈ 14.29, so the
            // culling cells tile the width exactly.
            int cullingGridWidth = (int)Math.Ceiling(width / cullingGridSize);
            int cullingGridHeight = (int)Math.Ceiling(height / cullingGridSize);
            float stepX = width / cullingGridWidth;
            float stepY = height / cullingGridHeight;

            for (int i = 0; i < cullingGridWidth; i++)
            {
                for (int j = 0; j < cullingGridHeight; j++)
                {
                    // failsCounter counts successes in this culling cell, plus one; size counts
                    // failures since the last success. With no success the cell stops after 10
                    // tries (limit 9.33). After 3 successes the limit is 1.33 * 4 + 8 = 13.32, so
                    // it takes 14 failures in a row.
                    float failsCounter = 1;
                    int size = 0;

                    while (size < failsCounter * 1.33f + 8)
                    {
                        // Bounds i and i + 0.99999, scaled by stepX, aim the sample at culling
                        // column i, and j does the same for the row.
                        Vector2 newPoint = new Vector2(RandomHelper.NextFloat(random, i, i + 0.99999f) * stepX, RandomHelper.NextFloat(random, j, j + 0.99999f) * stepY);
                        var sizeIndex = random.Next(sizes.Length);

                        int newPointX = (int)newPoint.X;
                        int newPointY = (int)newPoint.Y;
                        // Row-major pixel index from truncated coordinates; e.g. (12.7, 3.2) in a
                        // 100-wide area gives 12 + 3 * 100 = 312.
                        int targetIndex = newPointX + newPointY * targetWidth;

                        //early culling
                        if (targetArray[targetIndex] > 0)
                        {
                            // The pixel already holds an accepted centre, so the candidate fails
                            // without a grid query. A radius of 0 leaves the pixel at 0 and never
                            // triggers this.
                            size++;
                        }
                        else
                        {
                            var radius = sizes[sizeIndex];
                            if (IsAnyPointInRange2(grid, newPoint, radius))
                            {
                                size++;
                            }
                            else
                            {
                                // Each success raises the failure limit for this culling cell and
                                // restarts the run.
                                failsCounter++;
                                targetArray[targetIndex] = radius;
                                grid.AddPoint(newPoint, radius);
                                outList.Add((newPoint, radius));
                                size = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same cell-by-cell filling as Generate4, without wrap and without a point list. The only
        /// result is outArray: ceil(width) * ceil(height) floats in row-major order. A nonzero
        /// entry is the radius of a circle centred in that pixel, and 0 means none.
        /// </summary>
        public static void GenerateFinal(float width, float height, float[] sizes, int randomSeed, out float[] outArray)
        {
            float squaredMaximumSize = sizes.Max() * 2;

            Random random = new Random(randomSeed);

            float area = width * height;
            float n = (area) / (squaredMaximumSize * squaredMaximumSize);

            float sizeMultiplier = MathF.Sqrt(n);

            var grid = new GridTree<float>(null, new Vector2(width, height), width / sizeMultiplier * 0.75f, squaredMaximumSize, false);

            //For early culling
            int targetWidth = (int)Math.Ceiling(width);
            int targetHeight = (int)Math.Ceiling(height);
            // This array serves both as the early-culling map and as the output.
            outArray = new float[targetWidth * targetHeight];
            //For early culling
            int cullingGridSize = 16; // This is the size of a single grid square. It should be bigget than the biggest ripple size.
            int cullingGridWidth = (int)Math.Ceiling(width / cullingGridSize);
            int cullingGridHeight = (int)Math.Ceiling(height / cullingGridSize);
            float stepX = width / cullingGridWidth;
            float stepY = height / cullingGridHeight;

            for (int i = 0; i < cullingGridWidth; i++)
            {
                for (int j = 0; j < cullingGridHeight; j++)
                {
                    float failsCounter = 1;
                    int _size = 0;

                    while (_size < failsCounter * 1.33f + 8)
                    {
                        Vector2 newPoint = new Vector2(RandomHelper.NextFloat(random, i, i + 0.99999f) * stepX, RandomHelper.NextFloat(random, j, j + 0.99999f) * stepY);
                        var sizeIndex = random.Next(sizes.Length);

                        int newPointX = (int)newPoint.X;
                        int newPointY = (int)newPoint.Y;
                        int targetIndex = newPointX + newPointY * targetWidth;


                        //early culling
                        if (outArray[targetIndex] > 0)
                        {
                            _size++;
                        }
                        else
                        {
                            var radius = sizes[sizeIndex];
                            if (IsAnyPointInRange2(grid, newPoint, radius))
                            {
                                _size++;
                            }
                            else
                            {
                                failsCounter++;

                                outArray[targetIndex] = radius;

                                grid.AddPoint(newPoint, radius);
                                _size = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether any point in the candidate's cell lies within the larger of its stored
        /// value and distanceSquare, each compared with the squared wrap-around distance. The cell
        /// index adds PositionOffset, matching how GridTree.AddPoint shifts points into the padded
        /// grid.
        /// </summary>
        public static bool IsAnyPointInRangeWrap(GridTree<float> tree, Vector2 point, float distanceSquare)
        {
            int cellX = (int)((point.X + tree.PositionOffset.X) * tree.GridScaleX);
            int cellY = (int)((point.Y + tree.PositionOffset.Y) * tree.GridScaleY);

            var points = tree.Grid[cellX + cellY * tree.GridSizeX];

            foreach (var (pointPos, _curDistance) in points)
            {
                var pos = pointPos;
                //Check X
                float xDiff = MathF.Abs(point.X - pos.X);
                // Wrap-around distance: on a width of 100, x values 2 and 97 differ by 95, which
                // exceeds half the width, so the distance becomes 5.
                if (xDiff > tree.GridAreaSizeXHalf) xDiff = tree.GridAreaSizeX - xDiff;
                //Check Y
                float yDiff = MathF.Abs(point.Y - pos.Y);
                if (yDiff > tree.GridAreaSizeYHalf) yDiff = tree.GridAreaSizeY - yDiff;


                if (xDiff * xDiff + yDiff * yDiff <= MathF.Max(_curDistance, distanceSquare))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Circle overlap test on a wrapping area: two circles touch when their wrapped centre
        /// distance is at most the sum of their radii. The stored data is read as the earlier
        /// circle's radius. Comparing squares avoids a root; e.g. radii 2 and 3 overlap when xDiff²
        /// + yDiff² ≤ 25.
        /// </summary>
        public static bool IsAnyPointInRangeWrap2(GridTree<float> tree, Vector2 point, float distance)
        {
            int cellX = (int)((point.X + tree.PositionOffset.X) * tree.GridScaleX);
            int cellY = (int)((point.Y + tree.PositionOffset.Y) * tree.GridScaleY);


            var points = tree.Grid[cellX + cellY * tree.GridSizeX];
            foreach (var (pointPos, _curDistance) in points)
            {
                var pos = pointPos;
                //Check X
                float xDiff = MathF.Abs(point.X - pos.X);
                if (xDiff > tree.GridAreaSizeXHalf) xDiff = tree.GridAreaSizeX - xDiff;
                //Check Y
                float yDiff = MathF.Abs(point.Y - pos.Y);
                if (yDiff > tree.GridAreaSizeYHalf) yDiff = tree.GridAreaSizeY - yDiff;

                float dist = _curDistance + distance;

                if (xDiff * xDiff + yDiff * yDiff <= dist * dist)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same radius-sum test as IsAnyPointInRangeWrap2 but with plain differences, for grids
        /// without padding, where PositionOffset is zero. The point must lie inside the area, since
        /// the cell index is not clamped.
        /// </summary>
        public static bool IsAnyPointInRange2(GridTree<float> tree, Vector2 point, float distance)
        {


            int cellX = (int)((point.X + tree.PositionOffset.X) * tree.GridScaleX);
            int cellY = (int)((point.Y + tree.PositionOffset.Y) * tree.GridScaleY);

            var points = tree.Grid[cellX + cellY * tree.GridSizeX];
            foreach (var (pointPos, _curDistance) in points)
            {
                var pos = pointPos;
                //Check X
                float xDiff = point.X - pos.X;
                //Check Y
                float yDiff = point.Y - pos.Y;

                float dist = _curDistance + distance;

                if (xDiff * xDiff + yDiff * yDiff <= dist * dist)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
