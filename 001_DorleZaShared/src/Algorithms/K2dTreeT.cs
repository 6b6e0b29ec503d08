/*
 * Builds a fixed 2D k-d tree from a list of positioned values and answers nearest-point and
 * rectangle queries against it. The constructor sorts the caller's list in place, range by range.
 * At each level it takes the median along x at even depths and along y at odd depths as the node,
 * so the list is reordered afterward. Both queries recompute the split axis as depth modulo 2 from
 * the root, matching the build. An empty list gives a null root, so FindNearestNeighbor returns
 * null and RangeSearch finds nothing.
 */
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace DorleZa.Shared.Algorithms
{
    public class K2dTreeT<T>
    {
        /// <summary>
        /// Tree node. Left holds entries sorted at or before Point on this node's axis, and Right
        /// holds those after it.
        /// </summary>
        private class Node
        {
            public Vector2 Point; // Stores the 2D world position of the element.

            public Node Left;

            public Node Right;

            public T Data = default;
        }

        /// <summary>
        /// Null when the tree was built from an empty list.
        /// </summary>
        readonly Node _root;
        /// <summary>
        /// Read only while the constructor builds. It is set to null afterward, so the tree keeps
        /// no reference to the caller's list.
        /// </summary>
        readonly List<(Vector2, T)> _points;
        /// <summary>
        /// Picks quicksort pivots, so entries with equal coordinates can end up in a different
        /// order from one build to the next.
        /// </summary>
        readonly Random _random = new();

        public K2dTreeT(List<(Vector2, T)> points)
        {
            _points = points;
            // For an empty list Count - 1 is -1, and BuildTree turns that into a null root.
            _root = BuildTree(0, _points.Count - 1, 0);
            _points = null;
        }

        /// <summary>
        /// Builds the subtree for the inclusive range left..right by sorting it on the axis and
        /// taking the middle element as the node. For example, indices 0..3 give middle 1, so one
        /// item goes left and two go right.
        /// </summary>
        Node BuildTree(int left, int right, int axis)
        {
            if (left > right)
                return null;

            if (left == right)
            {
                // Base case: only one element
                var point = _points[left];
                return new Node() { Point = point.Item1, Data = point.Item2 };
            }

            // Partition points along the current axis
            axis %= 2; // 0 for x-axis, 1 for y-axis
            // Fully sorts the range instead of only selecting the median. The recursive calls then
            // re-sort each half on the other axis.
            QuickSort(left, right, axis);
            int middle = (left + right) / 2;
            var middlePoint = _points[middle];
            var node = new Node() { Point = middlePoint.Item1, Data = middlePoint.Item2, Left = BuildTree(left, middle - 1, axis + 1), Right = BuildTree(middle + 1, right, axis + 1) };

            return node;
        }

        /// <summary>
        /// Recursive quicksort of _points[left..right], by X when axis is 0 and by Y otherwise.
        /// </summary>
        void QuickSort(int left, int right, int axis)
        {
            if (left >= right)
                return;

            int partitionIndex = PartitionQ(left, right, axis);
            QuickSort(left, partitionIndex - 1, axis);
            QuickSort(partitionIndex + 1, right, axis);
        }

        //  left<-----------------[]right
        int PartitionQ(int left, int right, int axis)
        {
            // Randomly choose a pivot
            int pivotIndex = _random.Next(left, right + 1);
            // Lomuto partition. The pivot is moved to the end, every element not greater than it
            // on the axis is swapped to the front, and then the pivot goes just after them.
            // Example with X values [5, 1, 4] and pivot 4: 1 moves to index 0, the pivot lands at
            // index 1, the range becomes [1, 4, 5] and the method returns 1.
            var pivotValue = _points[pivotIndex].Item1;

            // Move pivot to the end
            (_points[pivotIndex], _points[right]) = (_points[right], _points[pivotIndex]);

            int i = left - 1;
            if (axis == 0)
            {
                for (int j = left; j < right; j++)
                {
                    if (_points[j].Item1.X <= pivotValue.X)
                    {
                        i++;
                        (_points[i], _points[j]) = (_points[j], _points[i]);
                    }
                }
            }
            else
            {
                for (int j = left; j < right; j++)
                {
                    if (_points[j].Item1.Y <= pivotValue.Y)
                    {
                        i++;
                        (_points[i], _points[j]) = (_points[j], _points[i]);
                    }
                }
            }

            // Swap pivot to its final place
            i++;
            (_points[right], _points[i]) = (_points[i], _points[right]);
            return i;
        }

        /// <summary>
        /// Returns the stored entry with the smallest squared distance to target, or null when the
        /// tree is empty.
        /// </summary>
        public (Vector2, T)? FindNearestNeighbor(Vector2 target)
        {
            return FindNearestNeighbor(_root, target, 0);
        }

        /// <summary>
        /// Searches the side of the split holding target first, then takes the current node only if
        /// it is strictly closer. Among equal distances, the entry found first is kept.
        /// </summary>
        static (Vector2 point, T data)? FindNearestNeighbor(Node node, Vector2 target, int depth)
        {
            if (node == null)
            {
                return null;  // No valid neighbor found
            }

            int axis = depth % 2;  // Cycle between x and y axes (0 for x, 1 for y)
            Node nextBranch, oppositeBranch;

            // Decide which branch to explore first based on the target position
            if ((axis == 0 && target.X < node.Point.X) ||
                (axis == 1 && target.Y < node.Point.Y))
            {
                nextBranch = node.Left;
                oppositeBranch = node.Right;
            }
            else
            {
                nextBranch = node.Right;
                oppositeBranch = node.Left;
            }

            // Recursively search the closest branch
            var best = FindNearestNeighbor(nextBranch, target, depth + 1);

            // Distance from current node
            float bestDist = float.MaxValue;
            // bestDist stays at float.MaxValue when the nearer side is empty, so the current
            // node's finite distance replaces it.
            if (best != null)
            {
                bestDist = Vector2.DistanceSquared(best.Value.point, target);
            }

            // Check if current node is closer
            float currentDist = Vector2.DistanceSquared(node.Point, target);
            if (currentDist < bestDist)
            {
                best = (node.Point, node.Data);
                bestDist = currentDist;
            }

            // Check the opposite branch if necessary
            if (oppositeBranch != null &&
                ((axis == 0 && (node.Point.X - target.X) * (node.Point.X - target.X) < bestDist) ||
                 (axis == 1 && (node.Point.Y - target.Y) * (node.Point.Y - target.Y) < bestDist)))
            {
                // Reached only when the squared distance from target to the splitting line is
                // below bestDist. Example: node X 10, target X 7, bestDist 4 gives 9, which is not
                // below 4, so this side is skipped.
                var oppositeBest = FindNearestNeighbor(oppositeBranch, target, depth + 1);

                // Update the best if the opposite branch has a closer point
                if (oppositeBest != null)
                {
                    float oppositeDist = Vector2.DistanceSquared(oppositeBest.Value.point, target);
                    if (oppositeDist < bestDist)
                    {
                        best = oppositeBest;
                    }
                }
            }

            return best;
        }

        /// <summary>
        /// Returns a new list holding every stored entry whose point the rectangle contains.
        /// </summary>
        public List<(Vector2, T)> RangeSearch(RectangleF rect)
        {
            var result = new List<(Vector2, T)>();
            RangeSearch(_root, rect, 0, result);
            return result;
        }

        /// <summary>
        /// Appends matches to the caller's list without clearing it, so one list can be reused
        /// across queries.
        /// </summary>
        public void RangeSearch(RectangleF rect, List<(Vector2, T)> result)
        {
            RangeSearch(_root, rect, 0, result);
        }

        /// <summary>
        /// Searches the branch picked by the rectangle's near edge by recursion. The other branch
        /// is walked by continuing the loop with depth + 1 when the rectangle's far edge reaches
        /// the split, not by a second recursive call.
        /// </summary>
        private static void RangeSearch(Node node, RectangleF rect, int depth, List<(Vector2, T)> result)
        {
            while (true)
            {
                if (node == null)
                    return;

                if (rect.Contains(node.Point))
                {
                    result.Add((node.Point, node.Data));
                }

                int axis = depth % 2;
                Node nextBranch, oppositeBranch;

                if (axis == 0)  // Splitting by X-axis
                {
                    if (rect.X <= node.Point.X)
                    {
                        nextBranch = node.Left;
                        oppositeBranch = node.Right;
                    }
                    else
                    {
                        nextBranch = node.Right;
                        oppositeBranch = node.Left;
                    }
                }
                else  // Splitting by Y-axis
                {
                    if (rect.Y <= node.Point.Y)
                    {
                        nextBranch = node.Left;
                        oppositeBranch = node.Right;
                    }
                    else
                    {
                        nextBranch = node.Right;
                        oppositeBranch = node.Left;
                    }
                }

                RangeSearch(nextBranch, rect, depth + 1, result);

                // Recursively search the opposite branch if necessary
                if (axis == 0)  // Splitting by X-axis
                {
                    if (rect.X + rect.Width >= node.Point.X)
                    {
                        node = oppositeBranch;
                        depth++;
                        continue;
                    }
                }
                else  // Splitting by Y-axis
                {
                    if (rect.Y + rect.Height >= node.Point.Y)
                    {
                        node = oppositeBranch;
                        depth++;
                        continue;
                    }
                }

                break;
            }
        }
    }
}
