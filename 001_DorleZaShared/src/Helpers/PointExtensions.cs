/*
 * Integer grid helpers on MonoGame's Point: Manhattan length and distance, dot product, and
 * component-wise absolute value and product.
 */
using System;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers;

public static class PointExtensions
{
    public static int TaxiLength(this Point v)
    {
        return Math.Abs(v.X) + Math.Abs(v.Y);
    }

    public static int TaxiLength(this Point v, Point v2)
    {
        // Manhattan distance: from (1,2) to (4,-2) it is 3 + 4 = 7.
        return Math.Abs(v.X - v2.X) + Math.Abs(v.Y - v2.Y);
    }

    public static int Dot(this Point v, Point v2)
    {
        // Component products summed: (1,2)·(3,4) = 3 + 8 = 11.
        var pointX = v.X * v2.X;
        var pointY = v.Y * v2.Y;

        return pointX + pointY;
    }

    public static Point Abs(this Point v)
    {
        // Point is a struct passed by value, so this changes only the copy that is returned, not
        // the caller's point.
        v.X = Math.Abs(v.X);
        v.Y = Math.Abs(v.Y);

        return v;
    }

    public static Point Multiply(this Point v, Point v2)
    {
        v.X *= v2.X;
        v.Y *= v2.Y;

        return v;
    }
}
