using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Batcher;

/// <summary>
/// Batches textured quads (particles, crops, construction sites). Every quad is a copy of the
/// active reference quad, placed by its World matrix; the reference quads are the entity plane
/// (upright, centred in X, standing on Y 0, the default), the horizontal plane centred on the
/// origin, and those a subclass adds.
/// </summary>
public class RenderBatchedParticles : RenderBatchedIndexedEntities
{
    public static int _entityPlaneVBufferIndex = 0;
    public static int _horizontalCenteredPlaneBufferIndex = 1;

    protected readonly List<IndexedMesh> ReferenceQuads = [];
    private readonly TriangleMeshBatchData _quadData = new();
    private int _activeReferenceQuadIndex;

    public RenderBatchedParticles(int numQuads, int numTextureSlots, GraphicsDevice graphicsDevice)
        : base(numQuads * 4, numQuads * 6, numTextureSlots, graphicsDevice)
    {
        ReferenceQuads.Add(CreateEntityPlane(false));
        ReferenceQuads.Add(CreateQuad(
            new Vector3(-0.5f, 0, 0.5f), new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(0.5f, 0, 0.5f),
            Vector3.UnitY, false));
    }

    /// <summary>
    /// The reference quad later pushes copy.
    /// </summary>
    public void SetActiveReferenceQuadIndex(int index)
    {
        _activeReferenceQuadIndex = index;
    }

    /// <summary>
    /// Adds one quad. heightOffset and depthOffset move it up and towards the camera in world
    /// units, so quads pushed at the same place can be ordered.
    /// </summary>
    public void PushQuad(GraphicsDevice graphics, Effect effect, ParticleBatchData data, int heightOffset = 0, int depthOffset = 0, bool markDirty = true)
    {
        _quadData.mesh = ReferenceQuads[_activeReferenceQuadIndex];
        _quadData.World = data.World;
        _quadData.World.M42 += heightOffset;
        _quadData.World.M43 += depthOffset;
        _quadData.NormalMatrix = data.NormalMatrix;
        _quadData.AlbedoTex = data.AlbedoTex;
        _quadData.MetalTex = data.MetalTex;
        _quadData.NormalTex = data.NormalTex;
        _quadData.Transform = data.Transform;
        _quadData.TintColor = data.TintColor;
        _quadData.Emissiveness = data.Emissiveness;
        _quadData.UseNormalMap = data.UseNormalMap;
        _quadData.Highlight = data.Highlight;
        _quadData.FlashColor = data.FlashColor;
        PushMesh(graphics, effect, _quadData, markDirty);
    }

    /// <summary>
    /// The unit quad entities are drawn on: upright (facing +Z), X from -0.5 to 0.5, Y from 0 to
    /// 1, the texture's bottom at Y 0. Flipped, the texture is mirrored left to right.
    /// </summary>
    public static IndexedMesh CreateEntityPlane(bool flipped)
    {
        return CreateQuad(
            new Vector3(-0.5f, 0, 0), new Vector3(-0.5f, 1, 0), new Vector3(0.5f, 1, 0), new Vector3(0.5f, 0, 0),
            Vector3.UnitZ, flipped);
    }

    /// <summary>
    /// A quad from its corners in the order bottom left, top left, top right, bottom right of the
    /// texture, as two triangles.
    /// </summary>
    protected static IndexedMesh CreateQuad(Vector3 bottomLeft, Vector3 topLeft, Vector3 topRight, Vector3 bottomRight, Vector3 normal, bool flipU)
    {
        float left = flipU ? 1 : 0, right = flipU ? 0 : 1;
        return new IndexedMesh
        {
            vertexPositionNormalTexture =
            [
                new VertexPositionNormalTexture(bottomLeft, normal, new Vector2(left, 1)),
                new VertexPositionNormalTexture(topLeft, normal, new Vector2(left, 0)),
                new VertexPositionNormalTexture(topRight, normal, new Vector2(right, 0)),
                new VertexPositionNormalTexture(bottomRight, normal, new Vector2(right, 1))
            ],
            indexBuffer32 = [0, 1, 2, 0, 2, 3]
        };
    }
}

/// <summary>
/// The quad batch of spacs, which adds the upright plane centred on the origin (X and Y from
/// -0.5 to 0.5) that spac sprites are drawn on.
/// </summary>
public class RenderBatchedSpacs : RenderBatchedParticles
{
    public static int _verticalCenteredPlaneBuffer = 2;

    public RenderBatchedSpacs(int numQuads, int numTextureSlots, GraphicsDevice graphicsDevice)
        : base(numQuads, numTextureSlots, graphicsDevice)
    {
        ReferenceQuads.Add(CreateQuad(
            new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0),
            Vector3.UnitZ, false));
    }
}
