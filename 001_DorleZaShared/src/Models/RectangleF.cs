using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models;

/// <summary>
/// Axis-aligned rectangle in float coordinates: X and Y are the top-left corner, Width and Height
/// the size. A mutable struct, so the in-place methods (Inflate, Union, ...) change the copy they
/// are called on.
/// </summary>
public struct RectangleF : IEquatable<RectangleF>
{
    public float X;
    public float Y;
    public float Width;
    public float Height;

    public RectangleF(float x, float y, float width, float height)
    {
        X = x;
        Y = y;
        Width = width;
        Height = height;
    }

    public RectangleF(Vector2 position, Vector2 size) : this(position.X, position.Y, size.X, size.Y)
    {
    }

    public RectangleF(Vector2 position, float width, float height) : this(position.X, position.Y, width, height)
    {
    }

    /// <summary>
    /// An empty rectangle at a point, to be grown with the Inflate methods.
    /// </summary>
    public RectangleF(Vector2 position) : this(position.X, position.Y, 0f, 0f)
    {
    }

    public RectangleF(Point position) : this(position.X, position.Y, 0f, 0f)
    {
    }

    public RectangleF(Point position, float width, float height) : this(position.X, position.Y, width, height)
    {
    }

    /// <summary>
    /// The bounds of a triangle.
    /// </summary>
    public RectangleF(Vector2 p0, Vector2 p1, Vector2 p2)
    {
        var min = Vector2.Min(p0, Vector2.Min(p1, p2));
        var max = Vector2.Max(p0, Vector2.Max(p1, p2));
        X = min.X;
        Y = min.Y;
        Width = max.X - min.X;
        Height = max.Y - min.Y;
    }

    /// <summary>
    /// The bounds of a quad.
    /// </summary>
    public RectangleF(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        var min = Vector2.Min(Vector2.Min(p0, p1), Vector2.Min(p2, p3));
        var max = Vector2.Max(Vector2.Max(p0, p1), Vector2.Max(p2, p3));
        X = min.X;
        Y = min.Y;
        Width = max.X - min.X;
        Height = max.Y - min.Y;
    }

    /// <summary>
    /// The rectangle from a top-left to a bottom-right corner.
    /// </summary>
    public static RectangleF CreateFrom(Vector2 topLeft, Vector2 bottomRight)
    {
        return new RectangleF(topLeft, bottomRight - topLeft);
    }

    /// <summary>
    /// The rectangle spanned by two opposite corners given in any order.
    /// </summary>
    public static RectangleF CreateFromPoints(Vector2 a, Vector2 b)
    {
        return CreateFrom(Vector2.Min(a, b), Vector2.Max(a, b));
    }

    public float Left => X;
    public float Right => X + Width;
    public float Top => Y;
    public float Bottom => Y + Height;

    public Vector2 TopLeft => new(X, Y);
    public Vector2 TopRight => new(X + Width, Y);
    public Vector2 BottomLeft => new(X, Y + Height);
    public Vector2 BottomRight => new(X + Width, Y + Height);
    public Vector2 Center => new(X + Width * 0.5f, Y + Height * 0.5f);
    public float Area => Width * Height;

    public Vector2 Position
    {
        get => new(X, Y);
        set
        {
            X = value.X;
            Y = value.Y;
        }
    }

    public Vector2 Size
    {
        get => new(Width, Height);
        set
        {
            Width = value.X;
            Height = value.Y;
        }
    }

    /// <summary>
    /// True when the two overlap with a positive area; rectangles that only share an edge do not
    /// intersect.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly bool Intersects(RectangleF other)
    {
        return other.X < X + Width && X < other.X + other.Width && other.Y < Y + Height && Y < other.Y + other.Height;
    }

    /// <summary>
    /// Edges count as inside.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly bool Contains(Vector2 point)
    {
        return point.X >= X && point.X <= X + Width && point.Y >= Y && point.Y <= Y + Height;
    }

    public readonly bool Contains(Point point) => Contains(point.ToVector2());

    public readonly bool Contains(RectangleF other)
    {
        return other.X >= X && other.Y >= Y && other.X + other.Width <= X + Width && other.Y + other.Height <= Y + Height;
    }

    /// <summary>
    /// Grows each side by the given amounts, so the size grows by twice each.
    /// </summary>
    public void Inflate(float horizontal, float vertical)
    {
        X -= horizontal;
        Y -= vertical;
        Width += horizontal * 2f;
        Height += vertical * 2f;
    }

    public readonly RectangleF InflateReturn(float horizontal, float vertical)
    {
        var copy = this;
        copy.Inflate(horizontal, vertical);
        return copy;
    }

    public readonly RectangleF InflateReturnCopy(float horizontal, float vertical) => InflateReturn(horizontal, vertical);

    /// <summary>
    /// Grows the size by the given amounts, half on each side, so the center stays.
    /// </summary>
    public void HalfInflate(float width, float height) => Inflate(width * 0.5f, height * 0.5f);

    public readonly RectangleF HalfInflateReturn(float width, float height) => InflateReturn(width * 0.5f, height * 0.5f);

    /// <summary>
    /// Moves each side outward by its own amount. A side shrunk past the opposite one stops at the
    /// middle, so the size never goes negative.
    /// </summary>
    public void InflateSafe(float left, float top, float right, float bottom)
    {
        var l = X - left;
        var r = X + Width + right;
        var t = Y - top;
        var b = Y + Height + bottom;
        if (r < l) l = r = (l + r) * 0.5f;
        if (b < t) t = b = (t + b) * 0.5f;
        this = new RectangleF(l, t, r - l, b - t);
    }

    /// <summary>
    /// The same as InflateSafe: each side moves by its own amount.
    /// </summary>
    public void Inflate(float left, float top, float right, float bottom) => InflateSafe(left, top, right, bottom);

    /// <summary>
    /// Grows the rectangle just enough to cover the point.
    /// </summary>
    public void Include(Vector2 point)
    {
        var other = new RectangleF(point);
        Union(ref this, ref other, out this);
    }

    /// <summary>
    /// Moves the rectangle by the amount.
    /// </summary>
    public void Offset(Vector2 amount)
    {
        X += amount.X;
        Y += amount.Y;
    }

    /// <summary>
    /// Grows this rectangle to also cover other.
    /// </summary>
    public void Union(RectangleF other)
    {
        Union(ref this, ref other, out this);
    }

    public static void Union(ref RectangleF a, ref RectangleF b, out RectangleF result)
    {
        var x = MathF.Min(a.X, b.X);
        var y = MathF.Min(a.Y, b.Y);
        var right = MathF.Max(a.X + a.Width, b.X + b.Width);
        var bottom = MathF.Max(a.Y + a.Height, b.Y + b.Height);
        result = new RectangleF(x, y, right - x, bottom - y);
    }

    /// <summary>
    /// The overlapping part, or an empty rectangle when they do not overlap.
    /// </summary>
    public readonly RectangleF Intersection(RectangleF other)
    {
        var x = MathF.Max(X, other.X);
        var y = MathF.Max(Y, other.Y);
        var right = MathF.Min(X + Width, other.X + other.Width);
        var bottom = MathF.Min(Y + Height, other.Y + other.Height);
        if (right <= x || bottom <= y) return default;
        return new RectangleF(x, y, right - x, bottom - y);
    }

    /// <summary>
    /// The closest point inside the rectangle (the point itself when it is inside).
    /// </summary>
    public readonly Vector2 GetClosestPointOnRect(Vector2 point)
    {
        return Vector2.Clamp(point, TopLeft, BottomRight);
    }

    /// <summary>
    /// The closest point on the rectangle's outline, also for a point inside it.
    /// </summary>
    public readonly Vector2 GetClosestPointOnRectEdge(Vector2 point)
    {
        var clamped = GetClosestPointOnRect(point);
        if (clamped != point) return clamped;
        var toLeft = point.X - X;
        var toRight = X + Width - point.X;
        var toTop = point.Y - Y;
        var toBottom = Y + Height - point.Y;
        var nearest = MathF.Min(MathF.Min(toLeft, toRight), MathF.Min(toTop, toBottom));
        if (nearest == toLeft) return new Vector2(X, point.Y);
        if (nearest == toRight) return new Vector2(X + Width, point.Y);
        if (nearest == toTop) return new Vector2(point.X, Y);
        return new Vector2(point.X, Y + Height);
    }

    /// <summary>
    /// The gap between the two, 0 when they touch or overlap.
    /// </summary>
    public readonly float DistanceToOtherRectangle(RectangleF other)
    {
        var dx = MathF.Max(0f, MathF.Max(other.X - (X + Width), X - (other.X + other.Width)));
        var dy = MathF.Max(0f, MathF.Max(other.Y - (Y + Height), Y - (other.Y + other.Height)));
        return MathF.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// The cells of a grid of the given cell size that the rectangle covers: the cell of its
    /// top-left corner through the cell of its bottom-right corner.
    /// </summary>
    public readonly Rectangle ToGridRectangle(float cellSize)
    {
        var x = (int)MathF.Floor(X / cellSize);
        var y = (int)MathF.Floor(Y / cellSize);
        var right = (int)MathF.Ceiling((X + Width) / cellSize);
        var bottom = (int)MathF.Ceiling((Y + Height) / cellSize);
        return new Rectangle(x, y, right - x, bottom - y);
    }

    public static explicit operator RectangleF(Rectangle rectangle) =>
        new(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);

    public static RectangleF operator *(RectangleF rectangle, float scale)
    {
        return new RectangleF(rectangle.X * scale, rectangle.Y * scale, rectangle.Width * scale, rectangle.Height * scale);
    }

    public static RectangleF operator *(RectangleF rectangle, Vector2 scale)
    {
        return new RectangleF(rectangle.X * scale.X, rectangle.Y * scale.Y, rectangle.Width * scale.X, rectangle.Height * scale.Y);
    }

    public static bool operator ==(RectangleF a, RectangleF b) => a.Equals(b);
    public static bool operator !=(RectangleF a, RectangleF b) => !a.Equals(b);

    public readonly bool Equals(RectangleF other)
    {
        return X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
    }

    public override readonly bool Equals(object? obj) => obj is RectangleF other && Equals(other);

    public override readonly int GetHashCode() => HashCode.Combine(X, Y, Width, Height);

    public override readonly string ToString() => $"{{X:{X} Y:{Y} Width:{Width} Height:{Height}}}";
}
