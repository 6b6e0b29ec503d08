/*
 * Fills drop-shadow quads for the base quad batcher. PushQuad reserves a quad without a texture
 * and writes its four vertices, each scaled and moved from a unit-square corner and carrying the
 * same shadow point and radius. VertexDropShadow's declaration gives the device this layout.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Batcher;

/// <summary>
/// Batches drop shadows: each is a quad in clip space (no camera transform) that carries the
/// floor point and radius of its shadow disc to every one of its vertices.
/// </summary>
public class RenderBatchedDropShadows : QuadBatcher<RenderBatchedDropShadows.VertexDropShadow>
{
    /// <summary>
    /// This order fits the base index pattern (0, 1, 2 and 0, 2, 3), so the two triangles cover the
    /// whole square.
    /// </summary>
    private static readonly Vector2[] Corners = [new(0, 0), new(0, 1), new(1, 1), new(1, 0)];

    public RenderBatchedDropShadows(int numQuads, int numTextureSlots, GraphicsDevice graphicsDevice)
        : base(numQuads, numTextureSlots, graphicsDevice)
    {
    }

    public void PushQuad(GraphicsDevice graphics, Effect effect, in DropShadowBatchData data)
    {
        // Without a texture no slot is taken, so only a full batch forces a submit.
        var first = BeginQuad(graphics, effect, null, out _);
        for (var i = 0; i < 4; i++)
        {
            ref var vertex = ref Vertices[first + i];
            // Component-wise: translation (-1, -1) and scale (2, 2) take corner (1, 1) to (1, 1).
            var corner = data.QuadTranslation + Corners[i] * data.QuadScale;
            vertex.Position = new Vector3(corner, 0);
            vertex.ShadowPosition = data.Position;
            vertex.Radius = data.Radius;
        }
    }

    public struct VertexDropShadow : IVertexType
    {
        public Vector3 Position;
        public Vector3 ShadowPosition;
        public float Radius;

        /// <summary>
        /// Offsets 12 and 24 follow the two 12-byte Vector3 fields. The radius uses
        /// texture-coordinate index 1, so it stays apart from ShadowPosition on index 0.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(24, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 1));

        VertexDeclaration IVertexType.VertexDeclaration => VertexDeclaration;
    }
}
