/*
 * Fog draw inputs for one batch: world matrix, height fade, texture transform, tint, and albedo
 * and position textures.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Batcher;

public struct FogBatchData
{
    public Matrix World;
    public float FogHeightFade;
    public Vector4 TextureTransform;
    public Vector4 TintColor;
    public Texture2D AlbedoTex;
    public Texture2D PositionTex;
}
