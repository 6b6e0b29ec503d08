using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VertexPositionColorNormal = DorleZa.Shared.GraphicsModels.VertexPositionColorNormal;

namespace DorleZa.Shared.Models
{
    public class IndexedCubeMesh : IndexedMesh
    {
        /// <summary>
        /// This is the side made of corners 7, 4, 3 and 2, which all have y = 1 before scaling. It
        /// is taken from the last surface built, so it depends on the face order below.
        /// </summary>
        public readonly IndexedSurface Top;

        /// <summary>
        ///     Creates a unit cube
        /// </summary>
        public IndexedCubeMesh(GraphicsDevice graphics, Vector3 scale, bool uvVertical = true)
        {
            //Set the actual verts for the cube.
            Verts = new(new Vector3[8]);


            Verts[0] = new(0, 0, 0);
            Verts[1] = new(1, 0, 0);
            Verts[2] = new(1, 1, 0);
            Verts[3] = new(0, 1, 0);
            Verts[4] = new(0, 1, 1);
            Verts[5] = new(0, 0, 1);
            Verts[6] = new(1, 0, 1);
            Verts[7] = new(1, 1, 1);

            //scale the verts
            for (var i = 0; i < Verts.Count; i++)
            {
                // The multiply is component-wise, so each axis stretches separately; scale (2,1,1)
                // gives a box 2 wide, 1 tall and 1 deep.
                Verts[i] *= scale;
            }


            if (uvVertical)
            {
                // There are eight coordinates, one per corner index, and the two layouts differ
                // only in how the corners map into texture space.
                Uvs = new()
                      {
                          //front
                          new(0, 0),
                          new(1, 0),
                          new(1, 1),
                          new(0, 1),

                          //end of left and right. Right is opposite so up/down are backwards.
                          new(0, 1),
                          new(0, 0),
                          new(1, 0),
                          new(1, 1)
                      };
            }
            else
            {
                Uvs = new()
                      {
                          //front
                          new(0, 0),
                          new(1, 0),

                          //front restarted
                          new(1, 0),
                          new(0, 0),
                          new(0, 1),
                          new(0, 1),
                          new(1, 1),
                          new(1, 1)
                      };
            }
            // The first six triangles fan around corner 0 and the last six around corner 7, two
            // per side. Each pair shares its first vertex, and the second triangle starts where
            // the first one ended, as in (0,1,2) then (0,2,3).
            var faces = new List<IndexedFace>(12)
                        {
                            new(0, 1, 2, this),
                            new(0, 2, 3, this),
                            new(0, 3, 4, this),
                            new(0, 4, 5, this),
                            new(0, 5, 6, this),
                            new(0, 6, 1, this),
                            new(7, 6, 5, this),
                            new(7, 5, 4, this),
                            new(7, 2, 1, this),
                            new(7, 1, 6, this),
                            new(7, 4, 3, this),
                            new(7, 3, 2, this)
                        };

            Surfaces = new(6);

            //We can pair them up for top/bottom
            for (var i = 0; i < 12; i += 2)
            {
                var surf = new List<IndexedFace>(2)
                           {
                               faces[i],
                               faces[i + 1]
                           };
                // Because of that sharing, the first triangle's three vertices plus the second
                // triangle's last vertex give the four corners in loop order, such as 0,1,2,3 for
                // the z = 0 side.
                var verts = new List<int>(4)
                            {
                                faces[i].I1,
                                faces[i].I2,
                                faces[i].I3,
                                faces[i + 1].I3
                            };
                IndexedSurface s = new(surf, verts, this);
                Surfaces.Add(s);
            }
            
            // The pairs are, in order, the z=0, x=0, y=0, z=1, x=1 and y=1 sides, so index ^1 is
            // the top.
            Top = Surfaces[^1];
            Faces = faces;


            //every vert needs a color. create the buffer all at once then shove in the verts
            VertexPositionColorNormal[] vertexPositionColor = new VertexPositionColorNormal[Verts.Count];

            for (var i = 0; i < Verts.Count; i++)
            {
                Vector3 avgNormal = new();
                foreach (IndexedFace face in faces)
                {
                    // Each corner is shared by three sides, so it gets one blended normal rather
                    // than a flat normal per side. Vertex 0, for example, sums the six triangles
                    // of its x=0, y=0 and z=0 sides.
                    if (face.I1 == i || face.I2 == i || face.I3 == i)
                    {
                        avgNormal += face.Normal;
                    }
                }
                avgNormal.Normalize();
                vertexPositionColor[i] = new VertexPositionColorNormal(Verts[i], new Vector4(1, 1, 1, 1), avgNormal);
            }

            VertexBuffer = new(graphics, VertexPositionColorNormal.VertexDeclaration, vertexPositionColor.Length,
                                           BufferUsage.WriteOnly);
            VertexBuffer.SetData(vertexPositionColor);
            vertexPositionColorNormal = vertexPositionColor;

            var indices = new List<int>();
            foreach (IndexedFace face in faces)
            {
                indices.Add(face.I1);
                indices.Add(face.I2);
                indices.Add(face.I3);
            }
            // Twelve triangles give 36 indices.
            IndexBuffer = new(graphics, IndexElementSize.ThirtyTwoBits, indices.Count, BufferUsage.WriteOnly);
            IndexBuffer.SetData(indices.ToArray());
            indexBuffer32 = indices.ToArray();
        }
    }
}
