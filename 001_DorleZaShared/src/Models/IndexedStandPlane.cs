using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Models
{
    public class IndexedStandPlane : IndexedMesh
    {
        public IndexedStandPlane(GraphicsDevice graphics, float frameWidth, float frameHeight, float frameCountX, float frameCountY)
        {
            //Set the actual verts for the plane.
            Verts = new(new Vector3[4]);

            Verts[0] = new(0, 0, 0);
            Verts[1] = new(frameWidth, 0, 0);
            Verts[2] = new(frameWidth, frameHeight, 0);
            Verts[3] = new(0, frameHeight, 0);

            Vector2[] uvs = new Vector2[4];
            // The UVs cover the frame at the texture origin: u runs from 0 to 1/frameCountX, and v
            // runs from 0 at the top edge to 1/frameCountY at the bottom. With 4 by 2 frames that
            // is 0 to 0.25 by 0 to 0.5, and a zero count gives infinite coordinates.
            uvs[0] = new(0, 1f / frameCountY);
            uvs[1] = new(1f / frameCountX, 1f / frameCountY);
            uvs[2] = new(1f / frameCountX, 0);
            uvs[3] = new(0, 0);

            Uvs = new(uvs);

            // The last two triangles repeat the first two with the vertex order reversed, so the
            // quad has triangles facing each way.
            var faces = new List<IndexedFace>(4)
            {
                new(0, 1, 2, this),
                new(0, 2, 3, this),
                new(2, 1, 0, this),
                new(2, 0, 3, this)
            };

            Surfaces = new(2);

            //We can pair them up for top/bottom
            for (var i = 0; i < 4; i += 2)
            {
                var surf = new List<IndexedFace>(2)
                           {
                               faces[i],
                               faces[i + 1]
                           };
                // Each surface lists its four corners: 0,1,2,3 for the first pair and 2,1,0,3 for
                // the reversed pair.
                var verts = new List<int>(5)
                            {
                                faces[i].I1,
                                faces[i].I2,
                                faces[i].I3,
                                faces[i + 1].I3
                            };
                IndexedSurface s = new(surf, verts, this);
                Surfaces.Add(s);
            }

            Faces = faces;

            // This vertex type carries a texture coordinate instead of a normal, so no normal pass
            // is done here.
            VertexPositionColorTexture[] vertexPositionColor = new VertexPositionColorTexture[Verts.Count];

            for (var i = 0; i < Verts.Count; i++)
            {
                vertexPositionColor[i] = new VertexPositionColorTexture(Verts[i], new Color(1f, 1f, 1f, 1f), uvs[i]);
            }

            VertexBuffer = new(graphics, VertexPositionColorTexture.VertexDeclaration, vertexPositionColor.Length,
                                           BufferUsage.WriteOnly);
            VertexBuffer.SetData(vertexPositionColor);
            vertexPositionColorTexture = vertexPositionColor;

            var indices = new List<int>();
            foreach (IndexedFace face in faces)
            {
                indices.Add(face.I1);
                indices.Add(face.I2);
                indices.Add(face.I3);
            }
            IndexBuffer = new(graphics, IndexElementSize.ThirtyTwoBits, indices.Count, BufferUsage.WriteOnly);
            IndexBuffer.SetData(indices.ToArray());
            // Four triangles give 12 indices.
            indexBuffer32 = indices.ToArray();
        }
    }
}
