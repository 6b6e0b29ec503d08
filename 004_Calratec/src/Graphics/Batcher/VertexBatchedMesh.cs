using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Calratec.Graphics.Batcher;

/// <summary>
/// A vertex of a batch: already in world space, carrying what the effect would otherwise take
/// per draw (tint, emissiveness, normal-map switch, highlight, flash colour) and the batch's
/// texture slots of its albedo, metal and normal maps.
/// </summary>
public struct VertexBatchedMesh : IVertexType
{
    public Vector3 Position;
    public Vector3 Normal;
    public Vector2 TextureCoordinate;
    public Vector4 TintColor;
    public float Emissiveness;
    public float UseNormalMap;
    public float Highlight;
    public Vector4 FlashColor;
    public Byte4 TextureSlot;

    public static readonly VertexDeclaration VertexDeclaration = new(
        new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
        new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
        new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
        new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.Color, 0),
        new VertexElement(48, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 1),
        new VertexElement(52, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 2),
        new VertexElement(56, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 3),
        new VertexElement(60, VertexElementFormat.Vector4, VertexElementUsage.Color, 1),
        new VertexElement(76, VertexElementFormat.Byte4, VertexElementUsage.BlendIndices, 0));

    VertexDeclaration IVertexType.VertexDeclaration => VertexDeclaration;
}
