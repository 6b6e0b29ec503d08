/*
 * Wraps a vertex and index buffer pair for drawing indexed triangles, built either from an
 * IndexedMesh, whose own buffers it takes after requiring UVs and ensuring normals, or from given
 * buffers.
 */
using System;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Models
{
    [Serializable]
    public readonly struct EntityMesh : IDisposable
    {
        [Unmanaged]
        public readonly VertexBuffer VertexBuffer;
        [Unmanaged]
        public readonly IndexBuffer IndexBuffer;

        [Unmanaged]
        public readonly IndexedMesh? ReferenceMesh;
        
        public EntityMesh(IndexedMesh mesh)
        {
            ReferenceMesh = mesh;

            if (mesh.Uvs == null || mesh.Uvs.Count == 0)
            {
                throw new Exception("No texture data exception");
            }
            
            mesh.EnsureHasNormals();

            VertexBuffer = mesh.VertexBuffer;
            IndexBuffer = mesh.IndexBuffer;
        }

        public EntityMesh(VertexBuffer vb, IndexBuffer ib)
        {
            ReferenceMesh = null;
            VertexBuffer = vb;
            IndexBuffer = ib;
        }

        public void Draw(GraphicsDevice graphics)
        {
            graphics.SetVertexBuffer(VertexBuffer);
            graphics.Indices = IndexBuffer;
            // Treats the index buffer as a triangle list, so 36 indices draw 12 triangles.
            graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, IndexBuffer.IndexCount / 3);
        }

        /// <summary>
        /// Disposes both buffers, which for a mesh-built instance are the IndexedMesh's own.
        /// </summary>
        public void Dispose()
        {
            VertexBuffer.Dispose();
            IndexBuffer.Dispose();
        }
    }
}
