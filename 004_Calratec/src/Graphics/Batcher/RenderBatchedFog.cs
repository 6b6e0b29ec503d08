/*
 * Fills a quad batcher with fog sprites. PushQuad treats BeginQuad's result as the index of four
 * consecutive vertices and takes a texture slot for the albedo texture. It then places the unit
 * corners by the World matrix, maps the frame's UV rectangle, and copies tint, fade and slot into
 * every corner. On submit, the position texture pushed last is bound to the effect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Batcher;

/// <summary>
/// Batches fog sprites: upright quads centred on the origin (X and Y from -0.5 to 0.5) placed by
/// their World matrix, each with its tint, height fade and frame. The scene's position map they
/// fade against is handed to the effect as "Positions".
/// </summary>
public class RenderBatchedFog : QuadBatcher<RenderBatchedFog.VertexFog>
{
    /// <summary>
    /// Corners run bottom-left, top-left, top-right, bottom-right, and each pairs with the UV of
    /// the same index, with V flipped so the top of the quad samples V 0.
    /// </summary>
    private static readonly Vector3[] Corners =
    [
        new(-0.5f, -0.5f, 0), new(-0.5f, 0.5f, 0), new(0.5f, 0.5f, 0), new(0.5f, -0.5f, 0)
    ];
    private static readonly Vector2[] CornerUvs = [new(0, 1), new(0, 0), new(1, 0), new(1, 1)];

    private Texture2D _positionTex;

    public RenderBatchedFog(int numQuads, int numTextureSlots, GraphicsDevice graphicsDevice)
        : base(numQuads, numTextureSlots, graphicsDevice)
    {
    }

    public void PushQuad(GraphicsDevice graphics, Effect effect, in FogBatchData data)
    {
        var first = BeginQuad(graphics, effect, data.AlbedoTex, out var slot);
        // A batch carries one position texture. Each push replaces it, and the submit binds
        // whichever was pushed last.
        _positionTex = data.PositionTex;
        for (var i = 0; i < 4; i++)
        {
            ref var vertex = ref Vertices[first + i];
            vertex.Position = Vector3.Transform(Corners[i], data.World);
            // TextureTransform holds the UV offset in X,Y and the UV size in Z,W. For example,
            // (0.25, 0, 0.25, 1) maps the top-right corner to (0.25, 0) + (1, 0) * (0.25, 1) =
            // (0.5, 0).
            vertex.TextureCoordinate = new Vector2(data.TextureTransform.X, data.TextureTransform.Y) +
                                       CornerUvs[i] * new Vector2(data.TextureTransform.Z, data.TextureTransform.W);
            vertex.TintColor = data.TintColor;
            vertex.FogHeightFade = data.FogHeightFade;
            vertex.TextureSlot = slot;
        }
    }

    protected override void CustomSubmitSteps(GraphicsDevice graphics, Effect effect)
    {
        // The null-conditional skips the bind when the effect has no Positions parameter.
        effect.Parameters["Positions"]?.SetValue(_positionTex);
    }

    public struct VertexFog : IVertexType
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;
        public Vector4 TintColor;
        public float FogHeightFade;
        public float TextureSlot;

        /// <summary>
        /// Each offset is the byte size of the fields before it: 12 after the Vector3, 20 after the
        /// Vector2, 36 after the Vector4, then 40. The two floats go to texture coordinate channels
        /// 1 and 2, so the field order must match.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(20, VertexElementFormat.Vector4, VertexElementUsage.Color, 0),
            new VertexElement(36, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 1),
            new VertexElement(40, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 2));

        VertexDeclaration IVertexType.VertexDeclaration => VertexDeclaration;
    }
}
