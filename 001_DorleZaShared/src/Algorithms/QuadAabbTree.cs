using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace DorleZa.Shared.Algorithms
{
    /// <summary>
    /// One quad. Leaves keep Values; a split node has null Values and all four children.
    /// </summary>
    public class QuadAabbTreeNode<T>
    {
        public RectangleF Rect;
        public List<(RectangleF rect, T value)> Values; // Values are stored as T types 

        // Children of the node
        public bool HasChildren; // true if node is subdivided, else false

        public QuadAabbTreeNode<T> TopLeftNode; //Top-Left 
        public QuadAabbTreeNode<T> TopRightNode; //Top-Right
        public QuadAabbTreeNode<T> BottomLeftNode; //Bottom-left
        public QuadAabbTreeNode<T> BottomRightNode; //Bottom-right
    }

    /// <summary>
    /// 2D axis aligned bounding box Quad tree. An element is stored in every leaf quad its rectangle intersects.
    /// The tree does not resize or balance itself. You create it large enough to hold your universe.
    /// </summary>
    public class QuadAabbTree<T>
    {
        public float MinimumQuadSize;
        public QuadAabbTreeNode<T> Root;

        private readonly Queue<QuadAabbTreeNode<T>> _nodeSearchQueue = new();

        /// <summary>
        /// Create a Quad-tree that spans the bounds given.
        /// 
        /// You can set a minimum quad size to prevent getting too deeply nested.
        /// </summary>
        public QuadAabbTree(float startX, float startY, float endX, float endY, float minimumSize)
        {
            // Width and height come from the end coordinates, e.g. 0,0 to 1024,768 gives a 1024 by
            // 768 root.
            Root = new QuadAabbTreeNode<T> { Rect = new RectangleF(startX, startY, endX - startX, endY - startY) };
            MinimumQuadSize = minimumSize;
        }

        /// <summary>
        /// Insert an entry with the given bounds into the tree below the given node
        /// </summary>
        public void Insert(T value, RectangleF rect, QuadAabbTreeNode<T> node)
        {
            // A rectangle crossing a split line goes into every child it touches. One touching
            // none of the four children is not stored.
            if (node.HasChildren)
            {
                // node has children, insert into appropriate child node if fit in to bounds of child node 
                if (rect.Intersects(node.TopLeftNode.Rect))
                {
                    Insert(value, rect, node.TopLeftNode);
                }
                if (rect.Intersects(node.TopRightNode.Rect))
                {
                    Insert(value, rect, node.TopRightNode);
                }
                if (rect.Intersects(node.BottomLeftNode.Rect))
                {
                    Insert(value, rect, node.BottomLeftNode);
                }
                if (rect.Intersects(node.BottomRightNode.Rect))
                {
                    Insert(value, rect, node.BottomRightNode);
                }
                return;
            }
            else
            {
                // add the value if the leaf is empty, or if quad is not larger than the minimum size
                if (node.Values == null)
                {
                    // A leaf wider than MinimumQuadSize holds at most one entry, because the
                    // second entry splits it.
                    node.Values = new List<(RectangleF, T)> { (rect, value) };
                }
                else if (node.Rect.Width <= MinimumQuadSize)
                {
                    // Only width is compared. At this size a leaf collects any number of entries
                    // and never splits.
                    node.Values.Add((rect, value));
                }
                else
                {
                    // split, then insert the new value into the new child quads
                    SplitNode(node);
                    // The node now has children, so this call routes the value into them.
                    // Overlapping entries keep splitting until width reaches MinimumQuadSize:
                    // width 1024 with minimum 64 splits four times, 1024 to 64.
                    Insert(value, rect, node);
                }
            }
        }

        // split a quad and move its items into the 4 new quads : only called for leaf (terminal) quads.
        private void SplitNode(QuadAabbTreeNode<T> node)
        {
            // Top children start at the node's Y, so "top" is the smaller-Y half.
            var x = node.Rect.X;
            var y = node.Rect.Y;
            var halfWidth = node.Rect.Width * 0.5f;
            var halfHeight = node.Rect.Height * 0.5f;

            // pre-compute some useful values
            var xMid = x + halfWidth;
            var yMid = y + halfHeight;

            // Must be set before re-inserting, so Insert routes the old values to the children
            // instead of back into this list.
            node.HasChildren = true;
            // Create nodes
            node.TopLeftNode = new QuadAabbTreeNode<T> { Rect = new RectangleF(x, y, halfWidth, halfHeight) };
            node.BottomLeftNode = new QuadAabbTreeNode<T> { Rect = new RectangleF(x, yMid, halfWidth, halfHeight) };
            node.TopRightNode = new QuadAabbTreeNode<T> { Rect = new RectangleF(xMid, y, halfWidth, halfHeight) };
            node.BottomRightNode = new QuadAabbTreeNode<T> { Rect = new RectangleF(xMid, yMid, halfWidth, halfHeight) };

            // Add parent values to child nodes
            foreach (var (rect, value) in node.Values)
            {
                Insert(value, rect, node);
            }

            // Cleared only after the loop, which is still enumerating this list.
            node.Values = null;
        }

        /// <summary>
        /// Returns all objects from the quad tree within Rectangle.
        /// </summary>
        public static void GetAllInRectangleRecursive(RectangleF rect, QuadAabbTreeNode<T> node, HashSet<T> result)
        {
            // Start from Root. Results go into a set because one value can sit in several leaves;
            // the set is not cleared first.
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
            else if(node.Values != null)
            {
                foreach(var element in node.Values)
                {
                    // Leaves are reached by quad overlap, so each entry's own rectangle is tested
                    // as well.
                    if(rect.Intersects(element.rect))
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
        public void GetAllInRectangleLoop(RectangleF rect, HashSet<T> result)
        {
            // The queue belongs to the tree, so two calls on the same tree must not run at the
            // same time.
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
                else if(node.Values != null)
                {
                    foreach(var element in node.Values)
                    {
                        if(rect.Intersects(element.rect))
                        {
                            result.Add(element.value);
                        }
                    }
                }
            }
        }
    }
}
