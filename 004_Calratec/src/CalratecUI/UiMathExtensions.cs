using Microsoft.Xna.Framework;
using System;

namespace Calratec.CalratecUI;

public static class UiMathExtensions
{
    /// <summary>
    /// Transform a vector by a provided transformation matrix.
    /// </summary>
    /// <param name="v">The vector to transform.</param>
    /// <param name="matrix">The desired transformation.</param>
    /// <returns>The transformed vector.</returns>
    public static Vector2 Transform(this Vector2 v, ref Matrix matrix)
    {
        Vector2.Transform(ref v, ref matrix, out var result);
        return result;
    }

    /// <summary>
    /// Transform a rectangle by provided transformation matrix.
    /// </summary>
    /// <param name="r">The rectangle to transform.</param>
    /// <param name="matrix">The desired transformation.</param>
    /// <returns>The transformed rectangle.</returns>
    public static Rectangle Transform(this Rectangle r, ref Matrix matrix)
    {
        // Only the top-left corner goes through the full matrix. Size uses just M11 and M22.
        var position = new Vector2(r.X, r.Y).Transform(ref matrix);
        var scale    = new Vector2(matrix.M11, matrix.M22);
        var size     = new Vector2(r.Width * scale.X, r.Height * scale.Y);
            
        // The int casts truncate toward zero.
        return new Rectangle((int) position.X, (int) position.Y, (int) size.X, (int) size.Y);
    }

    /// <summary>
    /// The comparison is absolute and inclusive, so 1e-6 is strict for large values and loose for
    /// values near zero.
    /// </summary>
    public static bool EpsilonEquals(this float left, float right, float epsilon = 1e-06f)
    {
        return Math.Abs(left - right) <= epsilon;
    }

    public static bool IsZero(this float a)
    {
        return a.EpsilonEquals(0);
    }
}
