using DorleZa.Shared.GraphicsModels;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework.Graphics;
using VertexPositionColorNormal = DorleZa.Shared.GraphicsModels.VertexPositionColorNormal;

namespace Calratec.Graphics.Batcher;

/// <summary>
/// Gathers many small indexed meshes into one vertex and index buffer and draws them with one
/// call. Each pushed mesh is copied in (CopyMeshData, by the mesh's vertex layout), then its
/// batch data is written onto the copied vertices (PushMeshBatchData). Textures are gathered
/// into a fixed number of slots, bound to the device's sampler slots 0, 1, 2 ... at submit;
/// a vertex names its slots. When a mesh no longer fits (vertices, indices or texture slots)
/// the batch is drawn and emptied first, so a push never fails for lack of room.
/// </summary>
/// <typeparam name="TVertex">The vertex layout the batch reads meshes in.</typeparam>
/// <typeparam name="TBatchVertex">The vertex layout the batch draws.</typeparam>
/// <typeparam name="TData">What is pushed with each mesh.</typeparam>
public abstract class AutoBatcherIndexedTriangleMesh<TVertex, TBatchVertex, TData>
    where TVertex : struct, IVertexType
    where TBatchVertex : struct, IVertexType
    where TData : ITriangleMeshBatchData
{
    protected readonly TBatchVertex[] BatchedVertices;
    private readonly int[] _batchedIndices;
    private readonly Texture2D[] _textureSlots;
    private readonly GraphicsDevice _graphicsDevice;
    private DynamicVertexBuffer _vertexBuffer;
    private DynamicIndexBuffer _indexBuffer;
    private int _numVertices;
    private int _numIndices;
    private int _numTextures;
    private bool _dirty;

    protected AutoBatcherIndexedTriangleMesh(int numBatchedVertices, int numBatchedIndices, int numTextureSlots, GraphicsDevice graphicsDevice)
    {
        BatchedVertices = new TBatchVertex[numBatchedVertices];
        _batchedIndices = new int[numBatchedIndices];
        _textureSlots = new Texture2D[numTextureSlots];
        _graphicsDevice = graphicsDevice;
    }

    /// <summary>
    /// Whether the mesh can go into this batch as it is now (its textures find slots).
    /// </summary>
    protected abstract bool CanPushMeshBatchData(TData data);

    protected abstract void CopyMeshData(int batchVertexIndex, VertexPosition[] meshdata);
    protected abstract void CopyMeshData(int batchVertexIndex, VertexPositionColor[] meshdata);
    protected abstract void CopyMeshData(int batchVertexIndex, VertexPositionColorNormal[] meshdata);
    protected abstract void CopyMeshData(int batchVertexIndex, VertexPositionColorTexture[] meshdata);
    protected abstract void CopyMeshData(int batchVertexIndex, VertexPositionNormalTexture[] meshdata);
    protected abstract void CopyMeshData(int batchVertexIndex, VertexTbnTexture[] meshdata);

    /// <summary>
    /// Writes the batch data onto the numVertices vertices just copied at batchVertexIndex.
    /// </summary>
    protected abstract void PushMeshBatchData(int batchVertexIndex, int numVertices, TData data);

    /// <summary>
    /// Runs before the batch is drawn, for effect parameters the batch sets itself.
    /// </summary>
    protected abstract void CustomSubmitSteps(GraphicsDevice graphicsDevice, Effect effect);

    protected abstract VertexDeclaration GetVertexDeclaration();

    /// <summary>
    /// Whether all of these textures have a slot, or can get one, together. Null entries need no
    /// slot. needed is how many new slots they would take.
    /// </summary>
    protected bool CanApplyTextures(Texture2D[] textures, out int needed)
    {
        needed = 0;
        for (var i = 0; i < textures.Length; i++)
        {
            var texture = textures[i];
            if (texture == null || SlotOf(texture) >= 0) continue;
            // The same new texture twice takes one slot.
            if (Array.IndexOf(textures, texture, 0, i) >= 0) continue;
            needed++;
        }

        return _numTextures + needed <= _textureSlots.Length;
    }

    /// <summary>
    /// Gives the texture a slot (its own if it has one). A null texture takes the fallback's
    /// slot instead; with neither, or with no slot left, index is -1 and false is returned.
    /// </summary>
    protected bool TryApplyTexture(Texture2D texture, out int index, Texture2D fallback = null)
    {
        texture ??= fallback;
        index = -1;
        if (texture == null) return false;

        index = SlotOf(texture);
        if (index >= 0) return true;

        if (_numTextures == _textureSlots.Length)
        {
            if (fallback == null || ReferenceEquals(fallback, texture)) return false;
            index = SlotOf(fallback);
            return index >= 0;
        }

        index = _numTextures++;
        _textureSlots[index] = texture;
        return true;
    }

    private int SlotOf(Texture2D texture)
    {
        for (var i = 0; i < _numTextures; i++)
        {
            if (ReferenceEquals(_textureSlots[i], texture)) return i;
        }

        return -1;
    }

    /// <summary>
    /// Adds the mesh of data to the batch. markDirty says the batch's contents changed, so its
    /// buffers are uploaded again at the next submit.
    /// </summary>
    public void PushMesh(GraphicsDevice graphics, Effect effect, TData data, bool markDirty)
    {
        var mesh = data.mesh;
        if (mesh == null) return;

        var numVertices = CountVertices(mesh);
        var indices16 = mesh.indexBuffer32 == null ? mesh.indexBuffer16 : null;
        var numIndices = mesh.indexBuffer32?.Length ?? indices16?.Length ?? 0;
        if (numVertices == 0 || numIndices == 0) return;
        if (numVertices > BatchedVertices.Length || numIndices > _batchedIndices.Length) return;

        if (_numVertices + numVertices > BatchedVertices.Length || _numIndices + numIndices > _batchedIndices.Length || !CanPushMeshBatchData(data))
        {
            SubmitBatch(graphics, effect);
            Reset();
            if (!CanPushMeshBatchData(data)) return;
        }

        CopyMesh(_numVertices, mesh);
        for (var i = 0; i < numIndices; i++)
        {
            _batchedIndices[_numIndices + i] = _numVertices + (indices16 != null ? indices16[i] : mesh.indexBuffer32[i]);
        }

        PushMeshBatchData(_numVertices, numVertices, data);
        _numVertices += numVertices;
        _numIndices += numIndices;
        _dirty |= markDirty;
    }

    private static int CountVertices(IndexedMesh mesh)
    {
        return mesh.VertexBuffer?.VertexCount
               ?? mesh.vertexPosition?.Length
               ?? mesh.vertexPositionColor?.Length
               ?? mesh.vertexPositionColorNormal?.Length
               ?? mesh.vertexPositionColorTexture?.Length
               ?? mesh.vertexPositionNormalTexture?.Length
               ?? mesh.vertexTbnTexture?.Length
               ?? 0;
    }

    /// <summary>
    /// The mesh's CPU copy of its vertices in the layout of its vertex buffer; a mesh without a
    /// buffer is read from whichever copy it has.
    /// </summary>
    private void CopyMesh(int batchVertexIndex, IndexedMesh mesh)
    {
        var declaration = mesh.VertexBuffer?.VertexDeclaration;
        if (declaration == VertexPosition.VertexDeclaration || declaration == null && mesh.vertexPosition != null)
            CopyMeshData(batchVertexIndex, mesh.vertexPosition);
        else if (declaration == VertexPositionColor.VertexDeclaration || declaration == null && mesh.vertexPositionColor != null)
            CopyMeshData(batchVertexIndex, mesh.vertexPositionColor);
        else if (declaration == VertexPositionColorNormal.VertexDeclaration || declaration == null && mesh.vertexPositionColorNormal != null)
            CopyMeshData(batchVertexIndex, mesh.vertexPositionColorNormal);
        else if (declaration == VertexPositionColorTexture.VertexDeclaration || declaration == null && mesh.vertexPositionColorTexture != null)
            CopyMeshData(batchVertexIndex, mesh.vertexPositionColorTexture);
        else if (declaration == VertexPositionNormalTexture.VertexDeclaration || declaration == null && mesh.vertexPositionNormalTexture != null)
            CopyMeshData(batchVertexIndex, mesh.vertexPositionNormalTexture);
        else
            CopyMeshData(batchVertexIndex, mesh.vertexTbnTexture);
    }

    /// <summary>
    /// Draws everything pushed since the last reset with the effect's current technique. The
    /// batch keeps its contents; Reset empties it.
    /// </summary>
    public void SubmitBatch(GraphicsDevice graphics, Effect effect)
    {
        if (_numIndices == 0) return;

        if (_vertexBuffer == null)
        {
            _vertexBuffer = new DynamicVertexBuffer(_graphicsDevice, GetVertexDeclaration(), BatchedVertices.Length, BufferUsage.WriteOnly);
            _indexBuffer = new DynamicIndexBuffer(_graphicsDevice, IndexElementSize.ThirtyTwoBits, _batchedIndices.Length, BufferUsage.WriteOnly);
            _dirty = true;
        }

        if (_dirty || _vertexBuffer.IsContentLost || _indexBuffer.IsContentLost)
        {
            _vertexBuffer.SetData(BatchedVertices, 0, _numVertices, SetDataOptions.Discard);
            _indexBuffer.SetData(_batchedIndices, 0, _numIndices, SetDataOptions.Discard);
            _dirty = false;
        }

        CustomSubmitSteps(graphics, effect);
        graphics.SetVertexBuffer(_vertexBuffer);
        graphics.Indices = _indexBuffer;
        foreach (var pass in effect.CurrentTechnique.Passes)
        {
            pass.Apply();
            for (var i = 0; i < _numTextures; i++)
            {
                graphics.Textures[i] = _textureSlots[i];
            }

            graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _numIndices / 3);
        }
    }

    /// <summary>
    /// Empties the batch and frees its texture slots.
    /// </summary>
    public void Reset()
    {
        _numVertices = 0;
        _numIndices = 0;
        Array.Clear(_textureSlots, 0, _numTextures);
        _numTextures = 0;
        _dirty = true;
    }
}
