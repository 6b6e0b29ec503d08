using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Batcher;

/// <summary>
/// One quad pushed into a quad batch. The quad itself is the batch's active reference quad;
/// World places and sizes it, Transform picks the frame of the albedo map (offset in X and Y,
/// scale in Z and W).
/// </summary>
public struct ParticleBatchData
{
    public Matrix World;
    public Matrix NormalMatrix;
    public Texture2D AlbedoTex;
    public Texture2D MetalTex;
    public Texture2D NormalTex;
    public Vector4 Transform;
    public Vector4 TintColor;
    public float Emissiveness;
    public bool UseNormalMap;
    public float Highlight;
    public Vector4 FlashColor;

    public ParticleBatchData(Matrix world, Matrix normalMatrix, Texture2D albedoTex, Texture2D metalTex, Texture2D normalTex,
        Vector4 transform, Vector4 tintColor, float emissiveness, bool useNormalMap, float highlight, Vector4 flashColor)
    {
        World = world;
        NormalMatrix = normalMatrix;
        AlbedoTex = albedoTex;
        MetalTex = metalTex;
        NormalTex = normalTex;
        Transform = transform;
        TintColor = tintColor;
        Emissiveness = emissiveness;
        UseNormalMap = useNormalMap;
        Highlight = highlight;
        FlashColor = flashColor;
    }
}
