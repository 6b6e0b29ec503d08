using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VertexPositionColorNormal = DorleZa.Shared.GraphicsModels.VertexPositionColorNormal;

namespace DorleZa.Shared.Models
{
    public class IndexedCylinderMesh : IndexedMesh
    {
        public IndexedCylinderMesh(GraphicsDevice graphicsDevice, int count = 8, Vector3 scale = new())
        {
            // Counts under three are raised to three, the fewest that can enclose a cap.
            if (count < 3)
            {
                count = 3;
            }

            // The zero default stands for no scaling, so an explicit zero scale also becomes
            // Vector3.One.
            if (scale == new Vector3())
                scale = Vector3.One;

            // Indices 0 to count-1 form the bottom ring and count to 2*count-1 form the top ring,
            // with vertex i directly below vertex i+count.
            Verts = new(new Vector3[count * 2]);
            Uvs = new(new Vector2[count * 2]);
            for (var i = 0; i < count; i++)
            {
                Verts[i] = new((float)Math.Cos(i * 2 * MathF.PI / count), 0, (float)Math.Sin(i * 2 * MathF.PI / count));
                Verts[i + count] = new((float)Math.Cos(i * 2 * MathF.PI / count), 1,
                                       (float)Math.Sin(i * 2 * MathF.PI / count));
                // The UVs take each vertex's X and height before scaling, so u runs from -1 to 1
                // around the ring and v is 0 at the bottom and 1 at the top.
                Uvs[i] = new(Verts[i].X, Verts[i].Y);
                Uvs[i + count] = new(Verts[i + count].X, Verts[i + count].Y);
            }

            //scale the verts
            for (int i= 0; i < Verts.Count; i++)
            {
                // Scaling happens before any face is built, and radius 1 means scale.X and scale.Z
                // set the radius.
                Verts[i] *= scale;
            }

            var faces = new List<IndexedFace>(count * 2);
            for (var i = 0; i < count; i++)
            {
                // Segment i uses bottom vertices i and i+1 and the top vertices above them; with
                // count 8 and i 7, the modulo wraps to (7,0,15) and (15,0,8).
                faces.Add(new IndexedFace(i, (i + 1) % count, i + count, this));
                faces.Add(new IndexedFace(i + count, (i + 1) % count, (i + 1) % count + count, this));
            }

            //create the required surfaces
            Surfaces = new(count * 2);

            for (var i = 0; i < count; i++)
            {
                var surfFaces = new List<IndexedFace>
                {
                    faces[i * 2],
                    faces[i * 2 + 1]
                };
                // The corners are listed in loop order: bottom i, bottom i+1, top i+1, top i.
                var verts = new List<int>
                {
                    faces[i * 2].I1,
                    faces[i * 2].I2,
                    faces[i * 2 + 1].I3,
                    faces[i * 2].I3
                };
                Surfaces.Add(new(surfFaces, verts, this));
            }

            //create the top and bottom faces
            //surface rest of it
            var restFaces = new List<IndexedFace>(count);
            var restVerts = new List<int>();
            for (var i = 1; i < count - 1; i++)
            {
                // The bottom cap fans from vertex 0 with the ring order reversed, while the top
                // cap below fans from vertex count in forward order, so the two caps wind opposite
                // ways. Each cap adds count-2 triangles, giving 4*count-4 faces and count+2
                // surfaces in all.
                var f = new IndexedFace(0, i + 1, i, this);
                restFaces.Add(f);
                faces.Add(f);
            }
            //add all the verts since it's on the same plane
            for (var i = 0; i < count; i++)
            {
                restVerts.Add(i);
            }
            IndexedSurface rest = new(restFaces, restVerts, this);
            Surfaces.Add(rest);


            //do it again for the third surface
            restFaces = new List<IndexedFace>(count);
            restVerts = new List<int>();
            for (var i = 1; i < count - 1; i++)
            {
                var f = new IndexedFace(count, i + count, i + 1 + count, this);
                restFaces.Add(f);
                faces.Add(f);
            }
            //add all the verts since it's on the same plane
            for (var i = 0; i < count; i++)
            {
                restVerts.Add(i + count);
            }
            rest = new(restFaces, restVerts, this);
            Surfaces.Add(rest);

            //every vert needs a color. create the buffer all at once then shove in the verts
            VertexPositionColorNormal[] vertexPositionColor = new VertexPositionColorNormal[Verts.Count];

            for (var i = 0; i < Verts.Count; i++)
            {
                Vector3 avgNormal = Vector3.Zero;
                foreach (IndexedFace face in faces)
                {
                    // Ring vertices are shared by the sides and a cap, so their normals blend the
                    // side and cap directions.
                    if (face.I1 == i || face.I2 == i || face.I3 == i)
                    {
                        avgNormal += face.Normal;
                    }
                }
                avgNormal.Normalize();
                vertexPositionColor[i] = new VertexPositionColorNormal(Verts[i], new Vector4(1, 1, 1, 1), avgNormal);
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
