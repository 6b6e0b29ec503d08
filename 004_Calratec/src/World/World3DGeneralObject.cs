using Microsoft.Xna.Framework;

namespace Calratec.World;

/// <summary>
/// A shape made from a terrain mesh: every three vertices make a triangle, and its collisions come
/// as a group.
/// </summary>
public class World3DGeneralObject : World3DObject
{
    public World3DGeneralObject(Vector3[] vertices)
    {
        Vertices = vertices;
        Faces = new World3DFace[vertices.Length / 3];
        for (var i = 0; i < Faces.Length; i++)
        {
            int a = i * 3, b = a + 1, c = a + 2;
            Faces[i] = new World3DFace
            {
                V1 = a, V2 = b, V3 = c,
                Normal = Vector3.Normalize(Vector3.Cross(vertices[a] - vertices[c], vertices[a] - vertices[b])),
            };
        }
    }

    /// <summary>
    /// A mesh's faces are already in place; there is nothing to build from a map object.
    /// </summary>
    protected override void BuildMesh(DorleZa.Shared.Tiled.TiledObject obj, float width, float height, float depth)
    {
    }
}
