/*
 * Holds an axis-aligned 3D box as its min and max corners plus an editor color, with edges, sizes
 * and centers derived from those corners. The constructors sort any two opposite corners per axis
 * through MinMaxPoints, so MinCorner is never above MaxCorner on any axis; Contains, Include and
 * Distance rely on that order. Include changes the box in place, so calling it on a copy leaves
 * the original unchanged.
 */
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models;

public struct AxisAlignedBox
{
    /// <summary>
    /// Color given to the box when the two-point constructor is used.
    /// </summary>
    public static readonly Vector3 DefaultColor = new Vector3(1f, 0.8f, 0.1f);
    /// <summary>
    /// The position with min x, min y, and min z.
    /// </summary>
    public Vector3 MinCorner;

    /// <summary>
    /// The position with max x, max y, and max z.
    /// </summary>
    public Vector3 MaxCorner;

    public Vector3 EditorColor;

    public readonly float Left => MinCorner.X;

    public readonly float Bottom => MinCorner.Y;

    public readonly float Back => MinCorner.Z;

    public readonly float Right => MaxCorner.X;

    public readonly float Top => MaxCorner.Y;

    public readonly float Front => MaxCorner.Z;

    public readonly float Width => Right - Left;

    public readonly float Height => Top - Bottom;

    public readonly float FrontWidth => Front - Back;

    public readonly Vector3 Center => (MinCorner + MaxCorner) / 2f;

    /// <summary>
    /// Center with Z lowered to the minimum Z: for min (0,0,0) and max (4,2,6), Center is (2,1,3)
    /// and this returns (2,1,0).
    /// </summary>
    public readonly Vector3 FloorCenter
    {
        get
        {
            Vector3 center = Center;
            center.Z = MinCorner.Z;
            return center;
        }
    }
    public readonly Vector3 Size
    {
        get
        {
            return MaxCorner - MinCorner;
        }
    }
    /// <summary>
    /// Corners may come in any order: for (5,1,2) and (3,4,0) the box gets min (3,1,0) and max
    /// (5,4,2).
    /// </summary>
    public AxisAlignedBox(Vector3 point1, Vector3 point2, Vector3 editorColor)
    {
        MinMaxPoints(ref point1, ref point2);
        MinCorner = point1;
        MaxCorner = point2;
        EditorColor = editorColor;
    }

    public AxisAlignedBox(Vector3 point1, Vector3 point2) : this(point1, point2, DefaultColor)
    {

    }

    /// <summary>
    /// Assigns the points such that the higher of each component is the max and lower is the min
    /// </summary>
    public static (Vector3 min, Vector3 max) MinMaxPoints(Vector3 start, Vector3 end)
    {
        // Here start and end are copies, so swapping their components leaves the caller's vectors
        // unchanged; the ref overload below sorts in place instead.
        if (start.X > end.X)
        {
            (start.X, end.X) = (end.X, start.X);
        }

        if (start.Y > end.Y)
        {
            (start.Y, end.Y) = (end.Y, start.Y);
        }

        if (start.Z > end.Z)
        {
            (start.Z, end.Z) = (end.Z, start.Z);
        }
        return (start, end);
    }
    
    public static void MinMaxPoints(ref Vector3 start, ref Vector3 end)
    {
        if (start.X > end.X)
        {
            (start.X, end.X) = (end.X, start.X);
        }

        if (start.Y > end.Y)
        {
            (start.Y, end.Y) = (end.Y, start.Y);
        }

        if (start.Z > end.Z)
        {
            (start.Z, end.Z) = (end.Z, start.Z);
        }
    }

    /// <summary>
    /// Bounds are inclusive, so a point exactly on a face, edge or corner counts as inside.
    /// </summary>
    public readonly bool Contains(Vector3 point)
    {
        if (
            MinCorner.X > point.X || MaxCorner.X < point.X ||
            MinCorner.Y > point.Y || MaxCorner.Y < point.Y ||
            MinCorner.Z > point.Z || MaxCorner.Z < point.Z)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// On each axis only the side the point lies beyond is moved, so a point already inside leaves
    /// the box unchanged; the else-if relies on min not being above max.
    /// </summary>
    public void Include(Vector3 point)
    {
        if (point.X < MinCorner.X)
        {
            MinCorner.X = point.X;
        }
        else if (point.X > MaxCorner.X)
        {
            MaxCorner.X = point.X;
        }

        if (point.Y < MinCorner.Y)
        {
            MinCorner.Y = point.Y;
        }
        else if (point.Y > MaxCorner.Y)
        {
            MaxCorner.Y = point.Y;
        }

        if (point.Z < MinCorner.Z)
        {
            MinCorner.Z = point.Z;
        }
        else if (point.Z > MaxCorner.Z)
        {
            MaxCorner.Z = point.Z;
        }
    }

    /// <summary>
    /// How far the point lies outside the box, 0 inside or on it.
    /// </summary>
    public readonly float Distance(Vector3 point)
    {
        // Clamping gives the nearest point of the box: for min (0,0,0), max (4,2,6) and point
        // (6,1,3) the clamp is (4,1,3), so the distance is 2.
        return Vector3.Distance(point, Vector3.Clamp(point, MinCorner, MaxCorner));
    }
}
