/*
 * Stores a triangle's three corners and, when built from them, a unit normal from the cross
 * product of v1 minus v3 and v1 minus v2.
 */
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models
{
    public class Face
    {
        public Vector3 V1;
        public Vector3 V2;
        public Vector3 V3;
        public Vector3 Normal;

        public Face()
        {
            
        }

        public Face(Vector3 v1, Vector3 v2, Vector3 v3)
        {
            V1 = v1;
            V2 = v2;
            V3 = v3;

            Normal = Vector3.Normalize(Vector3.Cross(v1 - v3, v1 - v2));
        }

        public virtual void UpdateVertices()
        {
        }
    }
}
