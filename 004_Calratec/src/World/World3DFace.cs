using Microsoft.Xna.Framework;

namespace Calratec.World;

/// <summary>
/// A triangle of a 3D world object: three indices into its vertices and the triangle's normal.
/// </summary>
public struct World3DFace
{
    public int V1;
    public int V2;
    public int V3;
    public Vector3 Normal;
}
