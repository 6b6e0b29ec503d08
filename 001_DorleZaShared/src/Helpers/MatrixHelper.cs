using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers;

public static class MatrixHelper
{
    /// <summary>
    /// A rotation that turns the forward axis (-Z) to face along direction, keeping up as close to
    /// the given up as the direction allows. Unlike Matrix.CreateLookAt it has no translation and is
    /// not inverted, so it places a model rather than a camera.
    /// </summary>
    public static Matrix CreateLookAt(Vector3 direction, Vector3 up)
    {
        return Matrix.CreateWorld(Vector3.Zero, direction, up);
    }
}
