/*
 * Defines an axis-aligned box of fixed size that sits at an offset from whatever position the
 * caller passes in, so one box can be tested at many positions. Both vector Overlaps overloads
 * forward to the float version. Contains, GetCorners, DebugDraw and ToRectangleF all find the
 * box's top-left corner the same way, as position plus Offset, and then extend it by Width and
 * Height.
 */
using System.Runtime.CompilerServices;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Collision;

public readonly struct BoundingBox
{
    public readonly Vector2 Offset;

    public readonly float Width;
    public readonly float Height;

    public BoundingBox(
        float width,
        float height,
        float offsetX = 0,
        float offsetY = 0
    )
    {
        Width = width;
        Height = height;
        // Offset is a readonly field, so its components can be set only here in the constructor.
        Offset.X = offsetX;
        Offset.Y = offsetY;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Overlaps(
        float x,
        float y,
        BoundingBox other,
        float x2,
        float y2
    )
    {
        // a is this box's left edge minus the other box's left edge, and b is the same for the top
        // edges, with each edge being position plus offset.
        float a = x - x2 + Offset.X - other.Offset.X;
        float b = y - y2 + Offset.Y - other.Offset.Y;

        // The comparisons are negated, so boxes whose edges only touch still count as overlapping.
        // For example, with x=0 and Width=10 against x2=10 with other.Width=5, a is -10, and
        // neither 10 < 10 nor -10 > 5 is true, so this returns true.
        return !(Width < -a) &&
               !(a > other.Width) &&
               !(Height < -b) &&
               !(b > other.Height);
    }

    public (Vector2, Vector2) GetCorners(Vector2 position)
    {
        var o = new Vector2(Offset.X, Offset.Y);
        var topLeft = position + o;
        // bottomRight is top-left plus the size, so the box spans the two corners with no padding.
        var bottomRight = topLeft + new Vector2(Width, Height);

        return (topLeft, bottomRight);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Overlaps(Vector2 me, BoundingBox other, Vector2 them)
    {
        return Overlaps(me.X, me.Y, other, them.X, them.Y);
    }

    /// <summary>
    /// This overload ignores them.Z, so only the X and Y of the other position are used.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Overlaps(
        Vector2 me,
        BoundingBox other,
        Vector3 them
    )
    {
        return Overlaps(me.X, me.Y, other, them.X, them.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Contains(Vector2 me, Vector2 p)
    {
        // All four edges are inclusive, so a point lying exactly on the border counts as
        // contained.
        return !(p.X < me.X + Offset.X) &&
               !(p.Y < me.Y + Offset.Y) &&
               !(p.X > me.X + Offset.X + Width) &&
               !(p.Y > me.Y + Offset.Y + Height);
    }

    public void DebugDraw(Vector2 position)
    {
        // Draws the four edges in order, each one starting where the previous one ended, so they
        // close into the outline.
        VisualDebug.Line(
            position + new Vector2(Offset.X,
                Offset.Y),
            position + new Vector2(Offset.X + Width,
                Offset.Y),
            Color.Black,
            1f,
            0f
        );

        VisualDebug.Line(
            position + new Vector2(Offset.X + Width,
                Offset.Y),
            position + new Vector2(Offset.X + Width,
                Offset.Y + Height),
            Color.Black,
            1f,
            0f
        );

        VisualDebug.Line(
            position + new Vector2(Offset.X + Width,
                Offset.Y + Height),
            position + new Vector2(Offset.X,
                Offset.Y + Height),
            Color.Black,
            1f,
            0f
        );

        VisualDebug.Line(
            position + new Vector2(Offset.X,
                Offset.Y + Height),
            position + new Vector2(Offset.X,
                Offset.Y),
            Color.Black,
            1f,
            0f
        );
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public RectangleF ToRectangleF(Vector2 position)
    {
        return new RectangleF(
            position.X + Offset.X,
            position.Y + Offset.Y,
            Width,
            Height
        );
    }
}
