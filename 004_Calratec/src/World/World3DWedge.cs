using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;

namespace Calratec.World;

/// <summary>
/// A ramp over its rectangle, rising from nothing at its south edge to its full height at its
/// north edge; it is walked up, never collided with.
/// </summary>
public class World3DWedge : World3DObject
{
    protected override void BuildMesh(TiledObject obj, float width, float height, float depth)
    {
        float x = width / 2f, z = depth / 2f;
        Vector3[] vertices =
        [
            new(-x, -height, -z), new(x, -height, -z), new(x, -height, z), new(-x, -height, z),
            new(-x, 0, -z), new(x, 0, -z),
        ];
        (int, int, int)[] triangles =
        [
            (0, 1, 2), (0, 2, 3), (4, 5, 2), (4, 2, 3),
            (0, 1, 5), (0, 5, 4), (1, 2, 5), (0, 3, 4),
        ];
        SetMesh(vertices, triangles, new Vector3(0, -height * 0.75f, -z / 2f));
    }
}
