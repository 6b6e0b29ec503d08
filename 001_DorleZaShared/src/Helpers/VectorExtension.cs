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

    public static Vector3 ToVector3Xy(this Point p) => new(p.X, p.Y, 0f);

    public static Vector3 ToVector3Xyz(this Vector2 v, float z = 0f) => new(v.X, v.Y, z);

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

    public static bool TryNormalize(this Vector3 v, out Vector3 result)
    {
        var length = v.Length();
        if (length > 0f && float.IsFinite(length))
        {
            result = v / length;
            return true;
        }

        result = Vector3.Zero;
        return false;
    }

    /// <summary>
    /// Same as NormalizeReturnSafe.
    /// </summary>
    public static Vector2 NormalizeSafe(this Vector2 v) => v.NormalizeReturnSafe();

    /// <summary>
    /// True when any component is NaN or infinite.
    /// </summary>
    public static bool IsWonky(this float value) => !float.IsFinite(value);

    public static bool IsWonky(this Vector2 v) => !float.IsFinite(v.X) || !float.IsFinite(v.Y);

    public static bool IsWonky(this Vector3 v) => !float.IsFinite(v.X) || !float.IsFinite(v.Y) || !float.IsFinite(v.Z);

    // The game's 3D scenes put the height on Y and the ground's Y on Z.

    /// <summary>
    /// (X, Y, Z) to (X, Z, Y): from game coordinates to the 3D scene and back.
    /// </summary>
    public static Vector3 ToXzy(this Vector3 v) => new(v.X, v.Z, v.Y);

    public static Vector2 ToVector2Xz(this Vector3 v) => new(v.X, v.Z);

    public static Vector3 ToVector3Xz(this Vector2 v) => new(v.X, 0f, v.Y);
    public static Vector3 ToVector3Xz(this Point p) => new(p.X, 0f, p.Y);
    public static Vector3 ToVector3(this Vector4 v) => new(v.X, v.Y, v.Z);

    /// <summary>
    /// The screen point of a point of the 3D scene: (X, Z - Y).
    /// </summary>
    public static Vector2 ToScreenSpaceXz(this Vector3 v) => new(v.X, v.Z - v.Y);

    public static Color ToColor(this Vector4 v) => new(v);

    public static Color ToColor(this Vector3 v) => new(v);

    public static Vector4 ToVector4(this Vector3 v, float w) => new(v, w);

    public static void Transform(this Vector2 position, ref Matrix matrix, out Vector2 result)
    {
        Vector2.Transform(ref position, ref matrix, out result);
    }

    public static void Transform(ref Vector2 position, ref Matrix matrix, ref Vector2 result)
    {
        Vector2.Transform(ref position, ref matrix, out result);
    }

    // Angles are in radians, measured from +X toward +Y. Directions are quarter turns from Right,
    // in [0, 4): 1 is Down, 2 Left, 3 Up (see CandideDirection8).

    /// <summary>
    /// The angle of the ground part (X, Y).
    /// </summary>
    public static float ToAngle(this Vector2 v) => MathF.Atan2(v.Y, v.X);

    public static float ToAngle(this Vector3 v) => MathF.Atan2(v.Y, v.X);

    public static Vector3 AngleToVector3(this float angle) => angle.AngleToVector().ToVector3Xy();

    public static float AngleToDirection(this float angle) => (angle / MathHelper.PiOver2).Mod(4f);
    public static float AngleToDirection(this double angle) => ((float)angle).AngleToDirection();

    public static int AngleToIntDirection(this float angle) => angle.AngleToDirection().DirectionToIntDirection();

    public static float DirectionToAngle(this float direction) => direction * MathHelper.PiOver2;

    public static Vector2 DirectionToVector2(this float direction) => direction.DirectionToAngle().AngleToVector();

    public static Vector3 DirectionToVector3(this float direction) => direction.DirectionToVector2().ToVector3Xy();

    public static Vector3 DirectionToVector3(this int direction) => ((float)direction).DirectionToVector3();

    /// <summary>
    /// The nearest of the four directions, 0 to 3.
    /// </summary>
    public static int DirectionToIntDirection(this float direction) => ((int)MathF.Round(direction)).Mod(4);

    /// <summary>
    /// The nearest of the eight directions, 0 to 7 in eighth turns.
    /// </summary>
    public static int DirectionTo8IntDirection(this float direction) => ((int)MathF.Round(direction * 2f)).Mod(8);

    /// <summary>
    /// The nearest of the eight directions, as a direction (a multiple of 0.5).
    /// </summary>
    public static float DirectionTo8Direction(this float direction) => direction.DirectionTo8IntDirection() * 0.5f;

    /// <summary>
    /// The unit vector of the nearest of the eight directions.
    /// </summary>
    public static Vector2 DirectionTo8DirVector(this float direction) => direction.DirectionTo8Direction().DirectionToVector2();

    /// <summary>
    /// The axis of the nearest of the four directions: (1, 0), (0, 1), (-1, 0) or (0, -1).
    /// </summary>
    public static Vector2 DirectionToOrthonormalVector(this float direction)
    {
        return direction.DirectionToIntDirection() switch
        {
            0 => Vector2.UnitX,
            1 => Vector2.UnitY,
            2 => -Vector2.UnitX,
            _ => -Vector2.UnitY
        };
    }

    public static float ToFloatDirection(this Vector2 v) => v.ToAngle().AngleToDirection();

    public static float To8Direction(this Vector2 v) => v.ToFloatDirection().DirectionTo8Direction();

    /// <summary>
    /// The angle that turns other onto v, in (-pi, pi].
    /// </summary>
    public static float GetRelativeAngleBetweenVectors(this Vector2 v, Vector2 other)
    {
        return MathF.Atan2(other.X * v.Y - other.Y * v.X, Vector2.Dot(other, v));
    }
}
