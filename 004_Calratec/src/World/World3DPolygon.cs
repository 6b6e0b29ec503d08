using System.Collections.Generic;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;

namespace Calratec.World;

/// <summary>
/// A block standing on a map polygon: its top is walked on and its sides are walls. The top is
/// made as a fan from the first point, so the polygon is taken to be convex.
/// </summary>
public class World3DPolygon(TiledObject obj) : World3DObject
{
    private float _height;

    /// <summary>
    /// The polygon's points are relative to the map object's position, which is the shape's.
    /// </summary>
    public override void Init(TiledObject tiledObject)
    {
        base.Init(tiledObject);
        Position.X = tiledObject.X;
        Position.Z = tiledObject.Y;
    }

    protected override void BuildMesh(TiledObject tiledObject, float width, float height, float depth)
    {
        _height = height;
        var points = obj.GetPoints();
        var count = points.Length;
        var vertices = new Vector3[count * 2];
        var inside = Vector3.Zero;
        for (var i = 0; i < count; i++)
        {
            vertices[i] = new Vector3(points[i].X, -height, points[i].Y);
            vertices[count + i] = new Vector3(points[i].X, 0, points[i].Y);
            inside += new Vector3(points[i].X, -height / 2f, points[i].Y) / count;
        }

        var triangles = new List<(int, int, int)>();
        for (var i = 1; i + 1 < count; i++)
        {
            triangles.Add((count, count + i, count + i + 1));
            triangles.Add((0, i, i + 1));
        }

        for (var i = 0; i < count; i++)
        {
            var next = (i + 1) % count;
            triangles.Add((i, next, count + next));
            triangles.Add((i, count + next, count + i));
        }

        SetMesh(vertices, triangles, inside);
    }

    public override CollisionShape? GetCollision()
    {
        var shape = obj.GetCollisionShape();
        shape.Height3D = _height;
        return shape;
    }
}
