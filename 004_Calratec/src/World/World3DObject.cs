using System.Collections.Generic;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;
using Shared.Collision;

namespace Calratec.World;

/// <summary>
/// A solid or walkable shape of a world's 3D terrain. Y is up and the map's y is Z. Position is
/// the top centre of the shape (a collision's base lies its Height3D below it), and the vertices
/// are relative to it, already at full size.
/// </summary>
public abstract class World3DObject
{
    public Vector3 Position;
    public Vector3 Size = Vector3.One;
    public float Rotation;
    public bool Solid = true;
    public bool Invisible;
    public float HighestPoint;
    public CollisionMasks CollisionMasks;
    public Vector3[] Vertices = [];
    public World3DFace[] Faces = [];
    public CollisionTerrainGroup? CollisionGroup;

    /// <summary>
    /// Height given to a shape whose map object names none.
    /// </summary>
    protected virtual float DefaultHeight => 16f;

    /// <summary>
    /// The single collision of the shape, placed at Position; null when it has none.
    /// </summary>
    public virtual CollisionShape? GetCollision() => null;

    /// <summary>
    /// A group of collisions for shapes made of many; null when it has none.
    /// </summary>
    public virtual CollisionTerrainGroup? GetCollisionGroup() => CollisionGroup;

    /// <summary>
    /// Places the shape on the map object's rectangle: its "z" property is the height of its
    /// bottom, "height" its own height, "solid" and "invisible" its flags. The map rotation is not
    /// taken.
    /// </summary>
    public virtual void Init(TiledObject obj)
    {
        var bottom = obj.Properties.GetFloat("z");
        var height = obj.Properties.GetFloat("height", DefaultHeight);
        Solid = obj.Properties.GetBool("solid", true);
        Invisible = obj.Properties.GetBool("invisible");
        Position = new Vector3(obj.X + obj.Width / 2f, bottom + height, obj.Y + obj.Height / 2f);
        BuildMesh(obj, obj.Width, height, obj.Height);
    }

    /// <summary>
    /// Makes the vertices and faces for a shape of this width (X), height (Y) and depth (Z).
    /// </summary>
    protected abstract void BuildMesh(TiledObject obj, float width, float height, float depth);

    /// <summary>
    /// The eight corners of a box hanging below the top centre: bottom ones first, each ring in
    /// the order (-x,-z), (+x,-z), (+x,+z), (-x,+z).
    /// </summary>
    protected static Vector3[] BoxCorners(float width, float height, float depth)
    {
        float x = width / 2f, z = depth / 2f;
        return
        [
            new(-x, -height, -z), new(x, -height, -z), new(x, -height, z), new(-x, -height, z),
            new(-x, 0, -z), new(x, 0, -z), new(x, 0, z), new(-x, 0, z),
        ];
    }

    /// <summary>
    /// Keeps the vertices and makes the faces from index triples, each turned to face away from
    /// the inside point; the highest vertex is kept as HighestPoint.
    /// </summary>
    protected void SetMesh(Vector3[] vertices, IReadOnlyList<(int, int, int)> triangles, Vector3 inside)
    {
        Vertices = vertices;
        Faces = new World3DFace[triangles.Count];
        for (var i = 0; i < triangles.Count; i++)
        {
            var (a, b, c) = triangles[i];
            var normal = Vector3.Normalize(Vector3.Cross(vertices[a] - vertices[c], vertices[a] - vertices[b]));
            var centre = (vertices[a] + vertices[b] + vertices[c]) / 3f;
            if (Vector3.Dot(normal, centre - inside) < 0)
            {
                (b, c) = (c, b);
                normal = -normal;
            }

            Faces[i] = new World3DFace { V1 = a, V2 = b, V3 = c, Normal = normal };
        }

        HighestPoint = float.MinValue;
        foreach (var vertex in vertices)
        {
            HighestPoint = MathHelper.Max(HighestPoint, vertex.Y);
        }
    }

    /// <summary>
    /// The twelve triangles of a box made by BoxCorners.
    /// </summary>
    protected static readonly (int, int, int)[] BoxTriangles =
    [
        (0, 1, 2), (0, 2, 3), (4, 5, 6), (4, 6, 7),
        (0, 1, 5), (0, 5, 4), (1, 2, 6), (1, 6, 5),
        (2, 3, 7), (2, 7, 6), (3, 0, 4), (3, 4, 7),
    ];
}
