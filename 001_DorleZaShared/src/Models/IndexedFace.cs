/*
 * Represents a triangle as three indices into its parent mesh's Verts, together with a unit normal
 * computed from those vertices. The vertex properties read and write the shared parent positions,
 * so editing one affects every face that uses that index. Normal is recomputed only by the public
 * constructor, UpdateVertices and Copy(parent). The adjacency helpers compare indices, not
 * positions.
 */
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models
{
    public class IndexedFace
    {
        public int I1, I2, I3;
        /// <summary>
        /// The setter writes into the parent array without recomputing Normal; call UpdateVertices
        /// afterwards.
        /// </summary>
        public Vector3 V1 { get => Parent.Verts[I1]; set { Parent.Verts[I1] = value; } }
        public Vector3 V2 { get => Parent.Verts[I2]; set { Parent.Verts[I2] = value; } }
        public Vector3 V3 { get => Parent.Verts[I3]; set { Parent.Verts[I3] = value; } }
        public Vector3 Normal;
        /// <summary>
        /// Keeps the same parent and copies Normal as it is, without recomputing it from the
        /// current positions.
        /// </summary>
        public IndexedFace Copy()
        {
            return new IndexedFace()
            {
                I1 = I1,
                I2 = I2,
                I3 = I3,
                Parent = this.Parent,
                Normal = Normal
            };
        }

        public IndexedMesh Parent = null;
        private IndexedFace() { }
        public IndexedFace(int i1, int i2, int i3, IndexedMesh parent)
        {
            I1 = i1; I2 = i2; I3 = i3;
            Parent = parent;
            // Normal is cross(V1 - V3, V1 - V2), so the order of I1..I3 decides which way it
            // points.
            Normal = Vector3.Normalize(Vector3.Cross(parent.Verts[i1] - parent.Verts[i3], parent.Verts[i1] - parent.Verts[i2]));
            Normal.Normalize();
        }
        public void UpdateVertices()
        {
            Normal = Vector3.Normalize(Vector3.Cross(Parent.Verts[I1] - Parent.Verts[I3], Parent.Verts[I1] - Parent.Verts[I2]));
            Normal.Normalize();
        }
        public bool HasIndex(int ind)
        {
            return (I1 == ind || I2 == ind || I3 == ind);
        }
        public bool HasIndices(int id1, int id2, int id3)
        {
            // Each id is checked on its own, so repeated ids need fewer distinct corners to match;
            // for example, (1,1,2) is true for face (1,2,5).
            return (I1 == id1 || I2 == id1 || I3 == id1) && (I1 == id2 || I2 == id2 || I3 == id2) && (I1 == id3 || I2 == id3 || I3 == id3);
        }
        /// <summary>
        /// Goes through the public constructor, so Normal is recomputed from the new parent's
        /// Verts.
        /// </summary>
        internal IndexedFace Copy(IndexedMesh parent)
        {
            return new IndexedFace(I1, I2, I3, parent);
        }
        public bool SharesEdgeWith(IndexedFace face)
        {
            // True when face contains at least two of this face's indices.
            return (face.HasIndex(I1) && (face.HasIndex(I2) || face.HasIndex(I3))) || (face.HasIndex(I2) && face.HasIndex(I3));
        }
        /// <summary>
        /// Assumes the faces share an edge; when I1 is absent it returns (I2, I3) without checking.
        /// For example, this (0,1,2) with face (2,0,7) gives (0,2).
        /// </summary>
        public (int, int) GetSharedVertexIndices(IndexedFace face)
        {
            if (face.HasIndex(I1))
            {
                if (face.HasIndex(I2))
                    return (I1, I2);
                else
                    return (I1, I3);
            }
            return (I2, I3);
        }
        public override string ToString()
        {
            return $"i:{I1} {I2} {I3}, v:({V1.X} {V1.Y} {V1.Z}), ({V2.X} {V2.Y} {V2.Z}), ({V3.X} {V3.Y} {V3.Z})";
        }
    }
}
