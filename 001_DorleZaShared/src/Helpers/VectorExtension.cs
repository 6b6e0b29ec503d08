using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers;

/// <summary>
/// Conversions between the game's coordinates: X and Y on the ground, Z the height above it. On
/// screen a point is drawn at (X, Y - Z).
/// </summary>
public static class VectorExtension
{
    public static Vector2 ToVector2(this Vector3 v) => new(v.X, v.Y);

    public static Vector3 ToVector3Xy(this Vector2 v) => new(v.X, v.Y, 0f);

    public static Vector3 ToVector3Xyz(this Vector2 v, float z) => new(v.X, v.Y, z);

    public static Vector2 ToScreenSpace(this Vector3 v) => new(v.X, v.Y - v.Z);

    /// <summary>
    /// The unit vector, or zero for a zero vector (where Normalize gives NaN).
    /// </summary>
    public static Vector2 NormalizeReturnSafe(this Vector2 v)
    {
        var length = v.Length();
        return length > 0f ? v / length : Vector2.Zero;
    }

    public static Vector3 NormalizeReturnSafe(this Vector3 v)
    {
        var length = v.Length();
        return length > 0f ? v / length : Vector3.Zero;
    }

    /// <summary>
    /// False, with a zero result, when the vector has no direction.
    /// </summary>
    public static bool TryNormalize(this Vector2 v, out Vector2 result)
    {
        var length = v.Length();
        if (length > 0f && float.IsFinite(length))
        {
            result = v / length;
            return true;
        }

        result = Vector2.Zero;
        return false;
    }

    /// <summary>
    /// The direction turned a quarter: (1, 0) gives (0, 1).
    /// </summary>
    public static Vector2 ToNormalDirection(this Vector2 v) => new(-v.Y, v.X);

    /// <summary>
    /// The z of the 3D cross product: positive when b lies counterclockwise of a.
    /// </summary>
    public static float Cross(this Vector2 a, Vector2 b) => a.X * b.Y - a.Y * b.X;

    /// <summary>
    /// The unit vector at an angle in radians, 0 pointing along +X.
    /// </summary>
    public static Vector2 AngleToVector(this float angle) => new(MathF.Cos(angle), MathF.Sin(angle));
}
