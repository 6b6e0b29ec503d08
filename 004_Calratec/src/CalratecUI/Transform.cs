/*
 * Holds a 2D affine transform as an XNA matrix, along with the scale and rotation it was built
 * from. The constructor builds the matrix, AddTransform folds in another transform, and the Apply
 * overloads map vectors, points and rectangles through the matrix.
 */
using Microsoft.Xna.Framework;
using System;

namespace Calratec.CalratecUI;

public struct Transform
{
    public Vector2 Scale;
    public float Rotation;
    public Matrix Matrix;

    public Transform(Vector2 offset, Vector2 origin, Vector2 scale, float rotation = 0f)
    {
        BuildTransform(offset, origin, scale, rotation, out var matrix);
        Matrix = matrix;
        Scale = scale;
        Rotation = rotation;
    }

    /// <summary>
    /// Scales and rotates around the origin, then shifts by position. With position (0,0), scale 2
    /// and origin (10,0), the translation is 0 - 20 + 10 = -10, so the point (10,0) stays at (10,0)
    /// and (0,0) moves to (-10,0).
    /// </summary>
    private static void BuildTransform(Vector2 position, Vector2 origin, Vector2 scale, float rotation, out Matrix result)
    {
        result = Matrix.Identity;

        float x, y;
        // With no rotation the sine and cosine terms drop out, so only the diagonal and
        // translation entries are set.
        if (rotation == 0)
        {
            result.M11 = scale.X;
            result.M22 = scale.Y;
            x = position.X - origin.X * result.M11;
            y = position.Y - origin.Y * result.M22;
        }
        else
        {
            float cos = (float)Math.Cos(rotation);
            float sin = (float)Math.Sin(rotation);

            result.M11 = scale.X * cos;
            result.M12 = scale.X * sin;
            result.M21 = scale.Y * -sin;
            result.M22 = scale.Y * cos;
            x = position.X - origin.X * result.M11 - origin.Y * result.M21;
            y = position.Y - origin.X * result.M12 - origin.Y * result.M22;
        }

        x += origin.X;
        y += origin.Y;

        result.M41 = x;
        result.M42 = y;
    }

    public void AddTransform(ref Transform newTransform)
    {
        // XNA uses row vectors, so points pass through the added transform first and then through
        // the existing one. Scale multiplies per axis and rotation adds.
        Matrix = newTransform.Matrix * Matrix;
        Scale *= newTransform.Scale;
        Rotation += newTransform.Rotation;
    }

    public Vector2 Apply(Vector2 source)
    {
        return source.Transform(ref Matrix);
    }

    public Point Apply(Point source)
    {
        // The transformed vector is converted back to a Point.
        return Apply(new Vector2(source.X, source.Y)).ToPoint();
    }

    /// <summary>
    /// Moves the top-left corner through the matrix and scales the width and height by its M11 and
    /// M22 entries.
    /// </summary>
    public Rectangle Apply(Rectangle source)
    {
        return source.Transform(ref Matrix);
    }
}
