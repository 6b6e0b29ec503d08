using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace DorleZa.Shared.Algorithms
{
    public class QuadTreeNode<T>
    {
        public RectangleF Rect;
        public List<(Vector2 position, T value)> Values; // Values are stored as T types 

        // Children of the node
        public bool HasChildren; // true if node is subdivided, else false

        /// <summary>
        /// Children are created lazily, so any of the four may be null even when HasChildren is
        /// true.
        /// </summary>
        public QuadTreeNode<T> TopLeftNode; //Top-Left 
        public QuadTreeNode<T> TopRightNode; //Top-Right
        public QuadTreeNode<T> BottomLeftNode; //Bottom-left
        public QuadTreeNode<T> BottomRightNode; //Bottom-right
    }

    /// <summary>
    /// QuadTree can only be used with tiny element which located in only one quad 
    /// 
    /// The tree does not resize or balance itself. You create it large enough to hold your universe.
    /// </summary>
    public class QuadTree<T>
    {
        public float MinimumQuadSize;
        public QuadTreeNode<T> Root;

        private readonly Queue<QuadTreeNode<T>> _nodeSearchQueue = new();

        /// <summary>
        /// Create a Quad-tree that spans the bounds given.
        /// 
        /// You can set a minimum quad size to prevent getting too deeply nested.
        /// </summary>
        public QuadTree(float startX, float startY, float endX, float endY, float minimumSize)
        {
            // Positions outside these bounds are still stored, in whichever edge quadrant the
            // midpoint comparisons pick.
            Root = new QuadTreeNode<T> { Rect = new RectangleF(startX, startY, endX - startX, endY - startY) };
            MinimumQuadSize = minimumSize;
        }

        /// <summary>
        /// Insert an entry into tree at specific point
        /// </summary>
        public void Insert(T value, Vector2 position)
        {
            // Walks down iteratively. Each value ends up in exactly one leaf, so queries need no
            // deduplication.
            var node = Root;
            var pair = (position, value);
            do
            {
                // empty leaves are null
                if (!node.HasChildren && node.Values == null)
                {
                    node.Values = new List<(Vector2, T)> { pair };
                    return;
                }
                else if (node.Rect.Width <= MinimumQuadSize)
                {
                    // Nodes this small are never split, so they are always leaves and collect any
                    // number of values.
                    node.Values.Add(pair);
                    return;
                }

                var x = node.Rect.X;
                var y = node.Rect.Y;
                var halfWidth = node.Rect.Width * 0.5f;
                var halfHeight = node.Rect.Height * 0.5f;

                // pre-compute some useful values
                var xMid = x + halfWidth;
                // Midpoint values go to the right or bottom child: X 0 and width 100 give xMid 50,
                // and x = 50 goes right.
                var yMid = y + halfHeight;

                // Make non-leaf node
                if (node.Values != null)
                {
                    // move all values from the parent node to the child nodes
                    node.HasChildren = true;
                    // A leaf wider than MinimumQuadSize holds only one value, so moving the whole
                    // list by its first position keeps every value in the right quadrant.
                    var temp = node.Values;
                    node.Values = null;
                    var tempPos = temp[0].position;

                    // move the existing values into the child quad that holds their position
                    if (tempPos.X < xMid)
                    {
                        if (tempPos.Y < yMid)
                        {
                            // No child exists yet here, because this node was a leaf until now.
                            node.TopLeftNode ??= new QuadTreeNode<T> { Rect = new RectangleF(x, y, halfWidth, halfHeight) };
                            node.TopLeftNode.Values = temp;
                        }
                        else
                        {
                            node.BottomLeftNode ??= new QuadTreeNode<T> { Rect = new RectangleF(x, yMid, halfWidth, halfHeight) };
                            node.BottomLeftNode.Values = temp;
                        }
                    }
                    else
                    {
                        if (tempPos.Y < yMid)
                        {
                            node.TopRightNode ??= new QuadTreeNode<T> { Rect = new RectangleF(xMid, y, halfWidth, halfHeight) };
                            node.TopRightNode.Values = temp;
                        }
                        else
                        {
                            node.BottomRightNode ??= new QuadTreeNode<T> { Rect = new RectangleF(xMid, yMid, halfWidth, halfHeight) };
                            node.BottomRightNode.Values = temp;
                        }
                    }
                }

                // no longer putting value on this node, moving into new child node
                if (position.X < xMid)
                {
                    if (position.Y < yMid)
                    {
                        node.TopLeftNode ??= new QuadTreeNode<T> { Rect = new RectangleF(x, y, halfWidth, halfHeight) };
                        // When the old and new values share this child, the next pass splits it
                        // again, down to MinimumQuadSize.
                        node = node.TopLeftNode;
                    }
                    else
                    {
                        node.BottomLeftNode ??= new QuadTreeNode<T> { Rect = new RectangleF(x, yMid, halfWidth, halfHeight) };
                        node = node.BottomLeftNode;
                    }
                }
                else
                {
                    if (position.Y < yMid)
                    {
                        node.TopRightNode ??= new QuadTreeNode<T> { Rect = new RectangleF(xMid, y, halfWidth, halfHeight) };
                        node = node.TopRightNode;
                    }
                    else
                    {
                        node.BottomRightNode ??= new QuadTreeNode<T> { Rect = new RectangleF(xMid, yMid, halfWidth, halfHeight) };
                        node = node.BottomRightNode;
                    }
                }

            } while (true);
        }

        /// <summary>
        /// Returns all objects from the quad tree within Rectangle.
        /// </summary>
        public static void GetAllInRectangleRecursive(RectangleF rect, QuadTreeNode<T> node, List<T> result)
        {
            // Start from Root. Appends to result without clearing it, and missing children are
            // skipped.
            if (node.HasChildren)
            {
                if (node.BottomLeftNode != null && rect.Intersects(node.BottomLeftNode.Rect))
                {
                    GetAllInRectangleRecursive(rect, node.BottomLeftNode, result);
                }

                if (node.BottomRightNode != null && rect.Intersects(node.BottomRightNode.Rect))
                {
                    GetAllInRectangleRecursive(rect, node.BottomRightNode, result);
                }

                if (node.TopLeftNode != null && rect.Intersects(node.TopLeftNode.Rect))
                {
                    GetAllInRectangleRecursive(rect, node.TopLeftNode, result);
                }

                if (node.TopRightNode != null && rect.Intersects(node.TopRightNode.Rect))
                {
                    GetAllInRectangleRecursive(rect, node.TopRightNode, result);
                }
            }
            else if (node.Values != null)
            {
                foreach (var element in node.Values)
                {
                    // Quads are chosen by overlap, so each stored position is still tested against
                    // the rectangle.
                    if (rect.Contains(element.position))
                    {
                        result.Add(element.value);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Returns all objects from the quad tree within Rectangle, using a queue instead of recursion.
        /// </summary>
        public void GetAllInRectangleLoop(RectangleF rect, List<T> result)
        {
            // The queue is shared per tree, so calls on the same tree must not overlap.
            _nodeSearchQueue.Clear();
            _nodeSearchQueue.Enqueue(Root);
            while (_nodeSearchQueue.Count > 0)
            {
                var node = _nodeSearchQueue.Dequeue();
                if (node.HasChildren)
                {
                    if (node.BottomLeftNode != null && rect.Intersects(node.BottomLeftNode.Rect))
                    {
                        _nodeSearchQueue.Enqueue(node.BottomLeftNode);
                    }

                    if (node.BottomRightNode != null && rect.Intersects(node.BottomRightNode.Rect))
                    {
                        _nodeSearchQueue.Enqueue(node.BottomRightNode);
                    }

                    if (node.TopLeftNode != null && rect.Intersects(node.TopLeftNode.Rect))
                    {
                        _nodeSearchQueue.Enqueue(node.TopLeftNode);
                    }

                    if (node.TopRightNode != null && rect.Intersects(node.TopRightNode.Rect))
                    {
                        _nodeSearchQueue.Enqueue(node.TopRightNode);
                    }
                }
                else if (node.Values != null)
                {
                    foreach (var element in node.Values)
                    {
                        if (rect.Contains(element.position))
                        {
                            result.Add(element.value);
                        }
                    }
                }
            }
        }
    }
}
