using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics;

/// <summary>
/// A flat plane on the ground facing up, from (x, 0, z) to (x + width, 0, z + depth), the whole
/// texture over it with (0, 0) at its north-west corner.
/// </summary>
public class IndexedBasePlane : IndexedMesh
{
    public IndexedBasePlane(GraphicsDevice graphics, float x, float z, float width, float depth)
    {
        Verts = [new(x, 0, z), new(x + width, 0, z), new(x + width, 0, z + depth), new(x, 0, z + depth)];
        Uvs = [new(0, 0), new(1, 0), new(1, 1), new(0, 1)];
        Faces = [new IndexedFace(0, 1, 2, this), new IndexedFace(0, 2, 3, this)];
        Surfaces = [new IndexedSurface(Faces, [0, 1, 2, 3], this)];

        vertexPositionNormalTexture = new VertexPositionNormalTexture[Verts.Count];
        for (var i = 0; i < Verts.Count; i++)
        {
            vertexPositionNormalTexture[i] = new VertexPositionNormalTexture(Verts[i], Vector3.Up, Uvs[i]);
        }

        VertexBuffer = new VertexBuffer(graphics, VertexPositionNormalTexture.VertexDeclaration, vertexPositionNormalTexture.Length, BufferUsage.WriteOnly);
        VertexBuffer.SetData(vertexPositionNormalTexture);

        indexBuffer32 = [0, 1, 2, 0, 2, 3];
        IndexBuffer = new IndexBuffer(graphics, IndexElementSize.ThirtyTwoBits, indexBuffer32.Length, BufferUsage.WriteOnly);
        IndexBuffer.SetData(indexBuffer32);
    }
}
