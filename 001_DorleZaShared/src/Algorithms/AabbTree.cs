using System.Collections;
using System.Runtime.CompilerServices;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Algorithms;

/// <summary>
/// A dynamic bounding volume tree: every value is a leaf holding a box, and every inner node holds
/// the union of its two children, so a query only walks the branches that touch its area. Leaves
/// store a "fat" box, the given box grown by the margin (and along the movement in Move), so small
/// moves do not need the tree to be rebuilt. The tree is kept balanced by rotations on insert and
/// remove. Boxes that only touch count as overlapping.
/// </summary>
public class AabbTree<T>
{
    private const int Null = -1;

    private struct Node
    {
        public RectangleF Box;
        public T Value;
        /// <summary>
        /// The parent, or the next free node while the node is unused.
        /// </summary>
        public int Parent;
        public int Child1;
        public int Child2;
        /// <summary>
        /// 0 for a leaf, -1 for a free node.
        /// </summary>
        public int Height;

        public readonly bool IsLeaf => Child1 == Null;
    }

    private Node[] _nodes;
    private int _root = Null;
    private int _freeList;
    private int _count;
    private readonly float _margin;
    private readonly float _displacementMultiplier;

    /// <param name="capacity">How many values to make room for up front.</param>
    /// <param name="margin">How far each leaf's box is grown on every side.</param>
    /// <param name="displacementMultiplier">How far, in moves, Move grows a box along the movement.</param>
    public AabbTree(int capacity, float margin, float displacementMultiplier = 0f)
    {
        _margin = margin;
        _displacementMultiplier = displacementMultiplier;
        _nodes = new Node[Math.Max(capacity * 2, 16)];
        Clear();
    }

    private AabbTree(AabbTree<T> source)
    {
        _margin = source._margin;
        _displacementMultiplier = source._displacementMultiplier;
        _nodes = (Node[])source._nodes.Clone();
        _root = source._root;
        _freeList = source._freeList;
        _count = source._count;
    }

    /// <summary>
    /// How many values the tree holds.
    /// </summary>
    public int Count => _count;

    public void Clear()
    {
        _root = Null;
        _count = 0;
        for (var i = 0; i < _nodes.Length; i++)
        {
            _nodes[i] = new Node { Parent = i + 1 < _nodes.Length ? i + 1 : Null, Height = -1, Child1 = Null, Child2 = Null };
        }

        _freeList = 0;
    }

    /// <summary>
    /// Adds a value with its box and returns the id that Update, Move and Remove take.
    /// </summary>
    public int Add(RectangleF box, T value)
    {
        var id = AllocateNode();
        box.Inflate(_margin, _margin);
        _nodes[id].Box = box;
        _nodes[id].Value = value;
        _nodes[id].Height = 0;
        InsertLeaf(id);
        _count++;
        return id;
    }

    /// <summary>
    /// The value of a leaf that Add returned, or the default when the id is not a leaf in use.
    /// </summary>
    public T? GetItem(int id) =>
        id >= 0 && id < _nodes.Length && _nodes[id].Height == 0 ? _nodes[id].Value : default;

    /// <summary>
    /// Puts another value in a leaf that Add returned, keeping its box.
    /// </summary>
    public void SetItem(int id, T value) => _nodes[id].Value = value;

    public void Remove(int id)
    {
        RemoveLeaf(id);
        FreeNode(id);
        _count--;
    }

    /// <summary>
    /// Gives the value a new box. The tree only changes when the box left the stored fat box.
    /// </summary>
    public void Update(int id, RectangleF box)
    {
        if (_nodes[id].Box.Contains(box)) return;
        Reinsert(id, box, Vector2.Zero);
    }

    /// <summary>
    /// Like Update for a value moving along direction: a rebuilt box is also grown that way, so the
    /// next moves stay inside it.
    /// </summary>
    public void Move(int id, RectangleF box, Vector2 direction)
    {
        if (_nodes[id].Box.Contains(box)) return;
        Reinsert(id, box, direction * _displacementMultiplier);
    }

    /// <summary>
    /// The values whose boxes overlap the area, walked without allocating.
    /// </summary>
    public QueryRect QueryFast(RectangleF area) => new(this, area);

    /// <summary>
    /// The values whose boxes hold the point.
    /// </summary>
    public QueryRect QueryFast(Vector2 point) => new(this, new RectangleF(point));

    /// <summary>
    /// The boxes of every node, inner nodes included, for drawing the tree.
    /// </summary>
    public IEnumerable<RectangleF> DebugAllNodes()
    {
        if (_root == Null) yield break;
        var stack = new Stack<int>();
        stack.Push(_root);
        while (stack.Count > 0)
        {
            var id = stack.Pop();
            yield return _nodes[id].Box;
            if (_nodes[id].IsLeaf) continue;
            stack.Push(_nodes[id].Child1);
            stack.Push(_nodes[id].Child2);
        }
    }

    /// <summary>
    /// A copy that later changes to this tree do not reach, to be queried from another thread.
    /// </summary>
    public AabbTree<T> GetReadOnlyCopy() => new(this);

    private void Reinsert(int id, RectangleF box, Vector2 displacement)
    {
        RemoveLeaf(id);
        box.Inflate(_margin, _margin);
        if (displacement.X < 0f) box.X += displacement.X;
        box.Width += MathF.Abs(displacement.X);
        if (displacement.Y < 0f) box.Y += displacement.Y;
        box.Height += MathF.Abs(displacement.Y);
        _nodes[id].Box = box;
        InsertLeaf(id);
    }

    private int AllocateNode()
    {
        if (_freeList == Null)
        {
            var old = _nodes.Length;
            Array.Resize(ref _nodes, old * 2);
            for (var i = old; i < _nodes.Length; i++)
            {
                _nodes[i] = new Node { Parent = i + 1 < _nodes.Length ? i + 1 : Null, Height = -1, Child1 = Null, Child2 = Null };
            }

            _freeList = old;
        }

        var id = _freeList;
        _freeList = _nodes[id].Parent;
        _nodes[id] = new Node { Parent = Null, Child1 = Null, Child2 = Null };
        return id;
    }

    private void FreeNode(int id)
    {
        _nodes[id] = new Node { Parent = _freeList, Height = -1, Child1 = Null, Child2 = Null };
        _freeList = id;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float Perimeter(RectangleF box) => 2f * (box.Width + box.Height);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static RectangleF Union(RectangleF a, RectangleF b)
    {
        RectangleF.Union(ref a, ref b, out var result);
        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool Overlaps(in RectangleF a, in RectangleF b)
    {
        return a.X <= b.X + b.Width && b.X <= a.X + a.Width && a.Y <= b.Y + b.Height && b.Y <= a.Y + a.Height;
    }

    private void InsertLeaf(int leaf)
    {
        if (_root == Null)
        {
            _root = leaf;
            _nodes[leaf].Parent = Null;
            return;
        }

        // Walk down to the sibling whose union with the leaf adds the least perimeter.
        var leafBox = _nodes[leaf].Box;
        var index = _root;
        while (!_nodes[index].IsLeaf)
        {
            var child1 = _nodes[index].Child1;
            var child2 = _nodes[index].Child2;
            var perimeter = Perimeter(_nodes[index].Box);
            var combined = Perimeter(Union(_nodes[index].Box, leafBox));
            var cost = 2f * combined;
            var inheritance = 2f * (combined - perimeter);
            var cost1 = ChildCost(child1, leafBox) + inheritance;
            var cost2 = ChildCost(child2, leafBox) + inheritance;
            if (cost < cost1 && cost < cost2) break;
            index = cost1 < cost2 ? child1 : child2;
        }

        var sibling = index;
        var oldParent = _nodes[sibling].Parent;
        var newParent = AllocateNode();
        _nodes[newParent].Parent = oldParent;
        _nodes[newParent].Box = Union(leafBox, _nodes[sibling].Box);
        _nodes[newParent].Height = _nodes[sibling].Height + 1;
        _nodes[newParent].Child1 = sibling;
        _nodes[newParent].Child2 = leaf;
        _nodes[sibling].Parent = newParent;
        _nodes[leaf].Parent = newParent;

        if (oldParent == Null)
        {
            _root = newParent;
        }
        else if (_nodes[oldParent].Child1 == sibling)
        {
            _nodes[oldParent].Child1 = newParent;
        }
        else
        {
            _nodes[oldParent].Child2 = newParent;
        }

        RefitUpwards(newParent);
    }

    private float ChildCost(int child, RectangleF leafBox)
    {
        var union = Perimeter(Union(leafBox, _nodes[child].Box));
        return _nodes[child].IsLeaf ? union : union - Perimeter(_nodes[child].Box);
    }

    private void RemoveLeaf(int leaf)
    {
        if (leaf == _root)
        {
            _root = Null;
            return;
        }

        var parent = _nodes[leaf].Parent;
        var grandParent = _nodes[parent].Parent;
        var sibling = _nodes[parent].Child1 == leaf ? _nodes[parent].Child2 : _nodes[parent].Child1;

        if (grandParent == Null)
        {
            _root = sibling;
            _nodes[sibling].Parent = Null;
        }
        else
        {
            if (_nodes[grandParent].Child1 == parent)
                _nodes[grandParent].Child1 = sibling;
            else
                _nodes[grandParent].Child2 = sibling;
            _nodes[sibling].Parent = grandParent;
            RefitUpwards(grandParent);
        }

        FreeNode(parent);
    }

    /// <summary>
    /// Rebalances and refits every node from index up to the root.
    /// </summary>
    private void RefitUpwards(int index)
    {
        while (index != Null)
        {
            index = Balance(index);
            var child1 = _nodes[index].Child1;
            var child2 = _nodes[index].Child2;
            _nodes[index].Height = 1 + Math.Max(_nodes[child1].Height, _nodes[child2].Height);
            _nodes[index].Box = Union(_nodes[child1].Box, _nodes[child2].Box);
            index = _nodes[index].Parent;
        }
    }

    /// <summary>
    /// When one child of a is more than one level taller than the other, that child takes a's
    /// place and a takes the taller child's lower grandchild. Returns the node now in a's place.
    /// </summary>
    private int Balance(int a)
    {
        if (_nodes[a].IsLeaf || _nodes[a].Height < 2) return a;

        var b = _nodes[a].Child1;
        var c = _nodes[a].Child2;
        var balance = _nodes[c].Height - _nodes[b].Height;
        if (balance > 1) return Rotate(a, c, b, isChild2: true);
        if (balance < -1) return Rotate(a, b, c, isChild2: false);
        return a;
    }

    private int Rotate(int a, int up, int other, bool isChild2)
    {
        var f = _nodes[up].Child1;
        var g = _nodes[up].Child2;

        // The taller child moves up into a's place.
        _nodes[up].Child1 = a;
        _nodes[up].Parent = _nodes[a].Parent;
        _nodes[a].Parent = up;
        var upParent = _nodes[up].Parent;
        if (upParent == Null)
            _root = up;
        else if (_nodes[upParent].Child1 == a)
            _nodes[upParent].Child1 = up;
        else
            _nodes[upParent].Child2 = up;

        // The taller grandchild stays under it; the other goes to a.
        var (keep, give) = _nodes[f].Height > _nodes[g].Height ? (f, g) : (g, f);
        _nodes[up].Child2 = keep;
        if (isChild2)
            _nodes[a].Child2 = give;
        else
            _nodes[a].Child1 = give;
        _nodes[give].Parent = a;

        _nodes[a].Box = Union(_nodes[other].Box, _nodes[give].Box);
        _nodes[a].Height = 1 + Math.Max(_nodes[other].Height, _nodes[give].Height);
        _nodes[up].Box = Union(_nodes[a].Box, _nodes[keep].Box);
        _nodes[up].Height = 1 + Math.Max(_nodes[a].Height, _nodes[keep].Height);
        return up;
    }

    [InlineArray(64)]
    private struct StackBuffer
    {
        private int _element;
    }

    /// <summary>
    /// A walk over the values whose boxes overlap an area. It is its own enumerator, so it can be
    /// used in foreach directly; a copy walks on its own. The walk reads the tree as it is, so the
    /// tree must not change during it.
    /// </summary>
    public struct QueryRect : IEnumerable<T>, IEnumerator<T>
    {
        private readonly AabbTree<T>? _tree;
        private readonly RectangleF _area;
        private StackBuffer _buffer;
        private int[]? _overflow;
        private int _count;
        private T _current;

        internal QueryRect(AabbTree<T> tree, RectangleF area)
        {
            _tree = tree;
            _area = area;
            _current = default!;
            _count = 0;
            if (tree._root != Null) Push(tree._root);
        }

        public readonly T Current => _current;
        readonly object? IEnumerator.Current => _current;

        public bool MoveNext()
        {
            if (_tree == null) return false;
            var nodes = _tree._nodes;
            while (_count > 0)
            {
                var id = Pop();
                if (!Overlaps(nodes[id].Box, _area)) continue;
                if (nodes[id].IsLeaf)
                {
                    _current = nodes[id].Value;
                    return true;
                }

                Push(nodes[id].Child1);
                Push(nodes[id].Child2);
            }

            return false;
        }

        private void Push(int id)
        {
            if (_count < 64)
            {
                _buffer[_count++] = id;
                return;
            }

            _overflow ??= new int[64];
            if (_count - 64 == _overflow.Length) Array.Resize(ref _overflow, _overflow.Length * 2);
            _overflow[_count++ - 64] = id;
        }

        private int Pop()
        {
            _count--;
            return _count < 64 ? _buffer[_count] : _overflow![_count - 64];
        }

        public void Reset()
        {
            _count = 0;
            if (_tree != null && _tree._root != Null) Push(_tree._root);
        }

        /// <summary>
        /// Ends the walk.
        /// </summary>
        public void Dispose()
        {
            _count = 0;
        }

        public readonly QueryRect GetEnumerator() => this;
        readonly IEnumerator<T> IEnumerable<T>.GetEnumerator() => this;
        readonly IEnumerator IEnumerable.GetEnumerator() => this;
    }
}
