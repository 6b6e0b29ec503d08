using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Batcher;

/// <summary>
/// Batches quads of four vertices each, drawn as two triangles (0, 1, 2 and 0, 2, 3) in one
/// call. Textures are gathered into a fixed number of slots, bound to the device's sampler
/// slots 0, 1, 2 ... at submit. When the quads or the slots run out the batch is drawn and
/// emptied before the next quad goes in.
/// </summary>
public abstract class QuadBatcher<TVertex> where TVertex : struct, IVertexType
{
    protected readonly TVertex[] Vertices;
    private readonly Texture2D[] _textureSlots;
    private readonly GraphicsDevice _graphicsDevice;
    private DynamicVertexBuffer _vertexBuffer;
    private IndexBuffer _indexBuffer;
    private int _numQuads;
    private int _numTextures;

    protected QuadBatcher(int numQuads, int numTextureSlots, GraphicsDevice graphicsDevice)
    {
        Vertices = new TVertex[numQuads * 4];
        _textureSlots = new Texture2D[numTextureSlots];
        _graphicsDevice = graphicsDevice;
    }

    /// <summary>
    /// Makes room for one more quad with this texture (none when null) and gives the index of its
    /// first vertex and the texture's slot (-1 without a texture).
    /// </summary>
    protected int BeginQuad(GraphicsDevice graphics, Effect effect, Texture2D texture, out int textureSlot)
    {
        textureSlot = texture == null ? -1 : Array.IndexOf(_textureSlots, texture, 0, _numTextures);
        var needsSlot = texture != null && textureSlot < 0;
        if (_numQuads * 4 == Vertices.Length || needsSlot && _numTextures == _textureSlots.Length)
        {
            SubmitBatch(graphics, effect);
            Reset();
        }

        if (needsSlot && _textureSlots.Length > 0)
        {
            textureSlot = _numTextures++;
            _textureSlots[textureSlot] = texture;
        }

        return _numQuads++ * 4;
    }

    /// <summary>
    /// Runs before the batch is drawn, for effect parameters the batch sets itself.
    /// </summary>
    protected virtual void CustomSubmitSteps(GraphicsDevice graphics, Effect effect)
    {
    }

    /// <summary>
    /// Draws every quad pushed since the last reset with the effect's current technique.
    /// </summary>
    public void SubmitBatch(GraphicsDevice graphics, Effect effect)
    {
        if (_numQuads == 0) return;

        if (_vertexBuffer == null)
        {
            _vertexBuffer = new DynamicVertexBuffer(_graphicsDevice, new TVertex().VertexDeclaration, Vertices.Length, BufferUsage.WriteOnly);
            var indices = new int[Vertices.Length / 4 * 6];
            for (var quad = 0; quad < Vertices.Length / 4; quad++)
            {
                indices[quad * 6] = quad * 4;
                indices[quad * 6 + 1] = quad * 4 + 1;
                indices[quad * 6 + 2] = quad * 4 + 2;
                indices[quad * 6 + 3] = quad * 4;
                indices[quad * 6 + 4] = quad * 4 + 2;
                indices[quad * 6 + 5] = quad * 4 + 3;
            }

            _indexBuffer = new IndexBuffer(_graphicsDevice, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
            _indexBuffer.SetData(indices);
        }

        _vertexBuffer.SetData(Vertices, 0, _numQuads * 4, SetDataOptions.Discard);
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

            graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _numQuads * 2);
        }
    }

    /// <summary>
    /// Empties the batch and frees its texture slots.
    /// </summary>
    public void Reset()
    {
        _numQuads = 0;
        Array.Clear(_textureSlots, 0, _numTextures);
        _numTextures = 0;
    }
}
