using DorleZa.Shared.Collision;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;

namespace Calratec.World;

/// <summary>
/// A block standing on its rectangle: its top is walked on and its sides are walls.
/// </summary>
public class World3DCube : World3DObject
{
    private float _width, _height, _depth;

    protected override void BuildMesh(TiledObject obj, float width, float height, float depth)
    {
        (_width, _height, _depth) = (width, height, depth);
        SetMesh(BoxCorners(width, height, depth), BoxTriangles, new Vector3(0, -height / 2f, 0));
    }

    public override CollisionShape? GetCollision() => new CollisionRectangle(_width, _depth) { Height3D = _height };
}
