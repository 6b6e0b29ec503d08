using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;

namespace Calratec.World;

/// <summary>
/// A flat floor at the height of its "z" property: walked on, never collided with.
/// </summary>
public class World3DPlane : World3DObject
{
    protected override float DefaultHeight => 0f;

    protected override void BuildMesh(TiledObject obj, float width, float height, float depth)
    {
        float x = width / 2f, z = depth / 2f;
        SetMesh([new(-x, 0, -z), new(x, 0, -z), new(x, 0, z), new(-x, 0, z)], [(0, 1, 2), (0, 2, 3)], -Vector3.UnitY);
    }
}
