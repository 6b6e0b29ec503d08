using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers;

public static class VectorClampExtension
{
    /// <summary>
    /// Clamps each axis with the float ClampSafe, so a NaN axis becomes its minimum.
    /// </summary>
    public static Vector2 ClampSafe(this Vector2 value, Vector2 min, Vector2 max) =>
        new(value.X.ClampSafe(min.X, max.X), value.Y.ClampSafe(min.Y, max.Y));
}
