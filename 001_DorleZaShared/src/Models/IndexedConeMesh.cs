/*
 * Builds a cone with an apex above a unit circle of count base vertices, one triangle per side and
 * a fan that closes the base. Each side triangle becomes its own surface, and the base becomes one
 * surface over all ring vertices. Every triangle then feeds the averaged per-vertex normals, the
 * vertex buffer and a 32-bit index buffer, with CPU-side copies kept in the inherited fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VertexPositionColorNormal = DorleZa.Shared.GraphicsModels.VertexPositionColorNormal;

namespace DorleZa.Shared.Models
{
    public class IndexedConeMesh : IndexedMesh
    {
        public IndexedConeMesh(GraphicsDevice graphicsDevice, int count = 8)
        {
            // A base needs at least three ring vertices, so smaller counts, including zero and
            // negatives, are raised to three.
            if (count < 3)
            {
                count = 3;
            }

            Vector3 top = new(0, 1, 0);
            // Index 0 is the apex at height 1, and indices 1 to count lie on the radius-1 ring at
            // height 0.
            Verts = new(new Vector3[count + 1]);
            Verts[0] = top;
            for (var i = 0; i < count; i++)
            {
                Verts[i + 1] = new((float)Math.Cos(i * 2 * MathF.PI / count), 0f,
                                   (float)Math.Sin(i * 2 * MathF.PI / count));
            }

            var faces = new List<IndexedFace>(count + count - 2);
            for (var i = 0; i < count; i++)
            {
                // Side i joins the apex to ring vertices i+1 and i+2, and the modulo wraps the
                // last side back to vertex 1; count 4 gives (0,1,2), (0,2,3), (0,3,4) and (0,4,1).
                faces.Add(new IndexedFace(0, 1 + i, 1 + (i + 1) % count, this));
            }

            Surfaces = new(count + 1);

            for (var i = 0; i < count; i++)
            {
                var surfFaces = new List<IndexedFace>
                {
                    faces[i]
                };
                var verts = new List<int>
                {
                    faces[i].I1,
                    faces[i].I2,
                    faces[i].I3
                };
                Surfaces.Add(new(surfFaces, verts, this));
            }
            //surface rest of it
            var restFaces = new List<IndexedFace>(count);
            var restVerts = new List<int>();
            for (var i = 1; i < count - 1; i++)
            {
                // The base fan pivots on ring vertex 1 and lists the ring in decreasing order;
                // count 4 gives (1,3,2) and (1,4,3), which is count-2 triangles.
                var f = new IndexedFace(1, 1 + i + 1, 1 + i, this);
                restFaces.Add(f);
                // These triangles join faces before the normal pass, so rim normals blend the side
                // and base directions, and the base also reaches the index buffer.
                faces.Add(f);
            }
            //add all the verts since it's on the same plane
            for (var i = 0; i < count; i++)
            {
                restVerts.Add(1 + i);
            }
            IndexedSurface rest = new(restFaces, restVerts, this);
            Surfaces.Add(rest);
            //every vert needs a color. create the buffer all at once then shove in the verts
            VertexPositionColorNormal[] vertexPositionColor = new VertexPositionColorNormal[Verts.Count];

            for (var i = 0; i < Verts.Count; i++)
            {
                Vector3 avgNormal = Vector3.Zero;
                foreach (IndexedFace face in faces)
                {
                    // Each vertex scans every face, so the cost grows with vertices times faces.
                    if (face.I1 == i || face.I2 == i || face.I3 == i)
                    {
                        avgNormal += face.Normal;
                    }
                }
                avgNormal.Normalize();
                vertexPositionColor[i] = new VertexPositionColorNormal(Verts[i], new Vector4(1,1,1,1), avgNormal);
            }

            VertexBuffer = new(graphicsDevice, VertexPositionColorNormal.VertexDeclaration,
                                           vertexPositionColor.Length, BufferUsage.WriteOnly);
            VertexBuffer.SetData(vertexPositionColor);
            vertexPositionColorNormal = vertexPositionColor;

            var indices = new List<int>();
            foreach (IndexedFace face in faces)
            {
                indices.Add(face.I1);
                indices.Add(face.I2);
                indices.Add(face.I3);
            }
            IndexBuffer = new(graphicsDevice, IndexElementSize.ThirtyTwoBits, indices.Count, BufferUsage.WriteOnly);
            IndexBuffer.SetData(indices.ToArray());
            indexBuffer32 = indices.ToArray();
            Faces = faces;
        }
    }
}
