/*
 * Packs many triangle meshes into one shared vertex array of VertexBatchedMesh for batched
 * drawing. Each CopyMeshData overload first copies a mesh's vertices into BatchedVertices at a
 * given offset. It keeps the position, and the normal and texture coordinate where the source type
 * has them. PushMeshBatchData then reads those same slots back as model-space data. It transforms
 * them by the mesh's matrices and stamps on the per-mesh material values and texture slot indices.
 * CanPushMeshBatchData gates each mesh on having geometry and on its textures passing
 * CanApplyTextures.
 */
using DorleZa.Shared;
using DorleZa.Shared.GraphicsModels;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using VertexPositionColorNormal = DorleZa.Shared.GraphicsModels.VertexPositionColorNormal;

namespace Calratec.Graphics.Batcher;

public class RenderBatchedIndexedEntities : AutoBatcherIndexedTriangleMesh<VertexPositionNormalTexture, VertexBatchedMesh, TriangleMeshBatchData>
{

    public RenderBatchedIndexedEntities(int numBatchedVertices, int numBatchedIndices, int numTextureSlots, GraphicsDevice graphicsDevice) : base(numBatchedVertices, numBatchedIndices, numTextureSlots, graphicsDevice)
    {
    }

    protected override bool CanPushMeshBatchData(TriangleMeshBatchData data)
    {
        // A mesh with no geometry has nothing to copy, so it is rejected before any texture check.
        if (data.mesh == null)
        {
            return false;
        }

        // All three textures are checked, including the normal texture even when UseNormalMap is
        // false.
        return CanApplyTextures([data.AlbedoTex, data.MetalTex, data.NormalTex], out _);
    }

    protected override void CopyMeshData(int batchVertexIndex, VertexPosition[] meshdata)
    {
        // Source types without a normal or texture coordinate get zeros in those fields, and
        // vertex color is never copied. Every field is written, so nothing from an earlier use of
        // the slot remains.
        for (var i = 0; i < meshdata.Length; i++)
        {
            BatchedVertices[batchVertexIndex + i].Position = meshdata[i].Position;
            BatchedVertices[batchVertexIndex + i].Normal = Vector3.Zero;
            BatchedVertices[batchVertexIndex + i].TextureCoordinate = Vector2.Zero;
        }
    }

    protected override void CopyMeshData(int batchVertexIndex, VertexPositionColor[] meshdata)
    {
        for (var i = 0; i < meshdata.Length; i++)
        {
            BatchedVertices[batchVertexIndex + i].Position = meshdata[i].Position;
            BatchedVertices[batchVertexIndex + i].Normal = Vector3.Zero;
            BatchedVertices[batchVertexIndex + i].TextureCoordinate = Vector2.Zero;
        }
    }
    /// <summary>
    /// Keeps the normal but drops the color, and the texture coordinate is zeroed.
    /// </summary>
    protected override void CopyMeshData(int batchVertexIndex, VertexPositionColorNormal[] meshdata)
    {
        for (var i = 0; i < meshdata.Length; i++)
        {
            BatchedVertices[batchVertexIndex + i].Position = meshdata[i].Position;
            BatchedVertices[batchVertexIndex + i].Normal = meshdata[i].Normal;
            BatchedVertices[batchVertexIndex + i].TextureCoordinate = Vector2.Zero;
        }
    }
    protected override void CopyMeshData(int batchVertexIndex, VertexPositionColorTexture[] meshdata)
    {
        for (var i = 0; i < meshdata.Length; i++)
        {
            BatchedVertices[batchVertexIndex + i].Position = meshdata[i].Position;
            BatchedVertices[batchVertexIndex + i].Normal = Vector3.Zero;
            BatchedVertices[batchVertexIndex + i].TextureCoordinate = meshdata[i].TextureCoordinate;
        }
    }

    protected override void CopyMeshData(int batchVertexIndex, VertexPositionNormalTexture[] meshdata)
    {
        for (var i = 0; i < meshdata.Length; i++)
        {
            BatchedVertices[batchVertexIndex + i].Position = meshdata[i].Position;
            BatchedVertices[batchVertexIndex + i].Normal = meshdata[i].Normal;
            BatchedVertices[batchVertexIndex + i].TextureCoordinate = meshdata[i].TextureCoordinate;
        }
    }
    protected override void CopyMeshData(int batchVertexIndex, VertexTbnTexture[] meshdata)
    {
        for (var i = 0; i < meshdata.Length; i++)
        {
            BatchedVertices[batchVertexIndex + i].Position = meshdata[i].Position;
            BatchedVertices[batchVertexIndex + i].Normal = meshdata[i].Normal;
            BatchedVertices[batchVertexIndex + i].TextureCoordinate = meshdata[i].Texcoord;
        }
    }

    protected override void CustomSubmitSteps(GraphicsDevice graphicsDevice, Effect effect)
    {
    }

    protected override VertexDeclaration GetVertexDeclaration()
    {
        return VertexBatchedMesh.VertexDeclaration;
    }


    protected override void PushMeshBatchData(int batchVertexIndex, int numVertices, TriangleMeshBatchData data)
    {
        // The success result is not checked, so whatever index comes out is written into
        // TextureSlot below.
        TryApplyTexture(data.AlbedoTex, out var textureIndex);
        TryApplyTexture(data.MetalTex, out var metalTexIndex, Content.DefaultMetalMap);

        // Stays -1 when normal mapping is off, and then reaches the byte cast below.
        var normalTexIndex = -1;
        if (data.UseNormalMap)
        {
            TryApplyTexture(data.NormalTex, out normalTexIndex, Content.DefaultNormalMap);
        }

        for (var i = 0; i < numVertices; i++)
        {
            var vertexIndex = batchVertexIndex + i;

            // w = 1 lets the translation in World apply to positions. The normal uses w = 0 with
            // NormalMatrix, so no translation is applied to it.
            var modelPos = new Vector4(BatchedVertices[vertexIndex].Position, 1.0f);
            Vector4.Transform(ref modelPos, ref data.World, out var worldPos);

            var modelNormal = new Vector4(BatchedVertices[vertexIndex].Normal, 0.0f);
            Vector4.Transform(ref modelNormal, ref data.NormalMatrix, out var worldNormal);

            // Write to built in slots
            BatchedVertices[vertexIndex].Position = worldPos.ToVector3();
            // Overwrites the model-space values in place. Pushing the same copied range twice
            // would apply the transform twice.
            BatchedVertices[vertexIndex].Normal = worldNormal.ToVector3();
            BatchedVertices[vertexIndex].TintColor = data.TintColor;
            BatchedVertices[vertexIndex].Emissiveness = data.Emissiveness;
            BatchedVertices[vertexIndex].UseNormalMap = data.UseNormalMap ? 1.0f : 0.0f;
            BatchedVertices[vertexIndex].Highlight = data.Highlight;
            BatchedVertices[vertexIndex].FlashColor = data.FlashColor;
            // Each index is narrowed to a byte. In an unchecked context a -1 index becomes 255.
            BatchedVertices[vertexIndex].TextureSlot =
                new Byte4((byte)textureIndex, (byte)metalTexIndex, (byte)normalTexIndex, 0);;

            // The offset is (X, Y) and the scale is (Z, W). With trans = (0.5, 0, 0.5, 1) and UV
            // (1, 1), the result is (1.0, 1). Meshes copied without UVs start at zero, so they end
            // at (X, Y).
            if (data.Transform != null)
            {
                var trans = data.Transform.Value;
                BatchedVertices[vertexIndex].TextureCoordinate =
                    new Vector2(trans.X, trans.Y) +
                    BatchedVertices[vertexIndex].TextureCoordinate *
                    new Vector2(trans.Z, trans.W);
            }
        }
    }
}
