using Microsoft.Xna.Framework;

namespace Calratec.Graphics.Batcher;

/// <summary>
/// One drop shadow: the screen quad that bounds it in clip space (QuadTranslation is its lower
/// left corner, QuadScale its size) and the disc the shader darkens inside it, a floor point in
/// world space and a radius.
/// </summary>
public struct DropShadowBatchData
{
    public Vector2 QuadScale;
    public Vector2 QuadTranslation;
    public Vector3 Position;
    public float Radius;
}
