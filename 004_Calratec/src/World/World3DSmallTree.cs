using DorleZa.Shared.Collision;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;

namespace Calratec.World;

/// <summary>
/// The trunk of a small tree in the middle of its map object: a narrow post that is collided with
/// as a circle, whatever the size of the object.
/// </summary>
public class World3DSmallTree : World3DObject
{
    private const float TrunkWidth = 8f;
    private float _height;

    protected override float DefaultHeight => 32f;

    protected override void BuildMesh(TiledObject obj, float width, float height, float depth)
    {
        _height = height;
        SetMesh(BoxCorners(TrunkWidth, height, TrunkWidth), BoxTriangles, new Vector3(0, -height / 2f, 0));
    }

    public override CollisionShape? GetCollision() => new CollisionCircle(TrunkWidth / 2f) { Height3D = _height };
}
