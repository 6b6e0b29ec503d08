/*
 * Holds a world's 3D objects, built from the shared world's terrain meshes or from a Tiled
 * "terrain" object layer, and answers questions about their solid parts. HeightAtPoint finds the
 * highest upward-facing triangle over a ground point. GenerateHeightAtPointLookUp packs those same
 * triangles into a lookup, and GenerateCollisions copies each solid object's collision into a
 * group. Before any test, vertices are scaled by Size, turned about the Y axis by Rotation and
 * moved by Position.
 */
using DorleZa.Shared.Collision;
using DorleZa.Shared.GraphicsModels;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared;
using Shared.Collision;
using Shared.Helpers;
using Shared.Models;
using Shared.World;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calratec.World;

public sealed class World3D : IDisposable
{
    public readonly List<World3DObject> Objects = [];

    /// <summary>
    /// Skips objects that are not solid. A single collision is placed at the object's XZ position
    /// with its base at Position.Y minus its 3D height, and the object's collision group is added
    /// shifted by offset; one object can add both. Returns the same group it was given.
    /// </summary>
    public CollisionTerrainGroup GenerateCollisions(CollisionTerrainGroup group, Vector2 offset)
    {
        foreach (var obj in Objects)
        {
            if (!obj.Solid)
            {
                continue;
            }
            var collision = obj.GetCollision();
            if (collision is not null)
            {
                group.Add(collision, obj.Position.ToVector2Xz(), obj.Position.Y - collision.Height3D, obj.CollisionMasks);
            }
            var group1 = obj.GetCollisionGroup();
            if (group1 is not null)
            {
                group.Add(group1, offset);
            }
        }

        return group;
    }

    /// <summary>
    /// The 2D point is a ground position, with point.Y used as Z. Returns the highest surface
    /// height not above max, or -1000 when no solid face covers the point.
    /// </summary>
    public float HeightAtPoint(Vector2 point, float max = 100000)
    {
        var height = -1000.0f;

        foreach (var entity in Objects)
        {
            if (!entity.Solid)
            {
                continue;
            }
            // An object whose top is below the best height found so far cannot raise it, so it is
            // skipped.
            if (entity.HighestPoint + entity.Position.Y < height)
            {
                continue;
            }

            var cos = MathF.Cos(entity.Rotation);
            var sin = MathF.Sin(entity.Rotation);

            foreach (var face in entity.Faces)
            {
                var p0 = TransformVertex(entity.Vertices[face.V1], entity.Size, entity.Position, cos, sin);
                var p1 = TransformVertex(entity.Vertices[face.V2], entity.Size, entity.Position, cos, sin);
                var p2 = TransformVertex(entity.Vertices[face.V3], entity.Size, entity.Position, cos, sin);

                float faceHeight;
                // Faces with normal Y above 0.999 count as flat. The point is inside when it lies
                // on the non-negative side of all three edges, which depends on the winding, and
                // the height is simply p0.Y.
                if (face.Normal.Y > 0.999f)
                {
                    var edge0 = p0 - p1;
                    var edge1 = p1 - p2;
                    var edge2 = p2 - p0;
                    if ((point.X - p0.X) * edge0.Z - (point.Y - p0.Z) * edge0.X < 0
                        || (point.X - p1.X) * edge1.Z - (point.Y - p1.Z) * edge1.X < 0
                        || (point.X - p2.X) * edge2.Z - (point.Y - p2.Z) * edge2.X < 0)
                    {
                        continue;
                    }
                    faceHeight = p0.Y;
                }
                else
                {
                    // Faces that point sideways or down are ignored.
                    if (!(face.Normal.Y > 0))
                    {
                        continue;
                    }

                    // These are barycentric weights scaled by the determinant. The point is inside
                    // when both weights are non-negative and their sum is at most the determinant,
                    // so a triangle with a negative determinant never matches. The height is the
                    // weighted mean of the three corner heights.
                    var dx = point.X - p2.X;
                    var dz = point.Y - p2.Z;
                    var deltaX = p2.X - p1.X;
                    var deltaZ = p1.Z - p2.Z;
                    var determinant = deltaZ * (p0.X - p2.X) + deltaX * (p0.Z - p2.Z);
                    var weight0 = deltaZ * dx + deltaX * dz;
                    var weight1 = (p2.Z - p0.Z) * dx + (p0.X - p2.X) * dz;
                    if (weight0 < 0 || weight1 < 0 || weight0 + weight1 > determinant)
                    {
                        continue;
                    }
                    faceHeight = (p0.Y * weight0 + p1.Y * weight1 + p2.Y * (determinant - weight0 - weight1)) / determinant;
                }

                // Keeps the highest height found that is at or below max.
                if (faceHeight <= max && faceHeight > height)
                {
                    height = faceHeight;
                }
            }
        }

        return height;
    }

    /// <summary>
    /// Scales each axis, rotates about Y, then translates. For example, vertex (1, 0, 0) with size
    /// (2, 1, 1) and a 90 degree rotation becomes (0, 0, 2) before Position is added.
    /// </summary>
    private static Vector3 TransformVertex(Vector3 vertex, Vector3 size, Vector3 position, float cos, float sin)
    {
        var scaled = vertex * size;
        return new Vector3(scaled.X * cos - scaled.Z * sin, scaled.Y, scaled.X * sin + scaled.Z * cos) + position;
    }

    /// <summary>
    /// Static, so all instances share it; each GenerateHeightAtPointLookUp call clears it first.
    /// </summary>
    private static readonly List<HeightAtPointTriangle> ReusableCreateHeightAtPointLookupList = [];

    /// <summary>
    /// Collects every upward-facing triangle of the solid objects in world space. Each entry keeps
    /// the XZ corners, corner heights, height range and the same 0.999 flatness test as
    /// HeightAtPoint. Unlike HeightAtPoint, it applies no max and no highest-point skip.
    /// </summary>
    public HeightAtPointLookUp GenerateHeightAtPointLookUp()
    {
        ReusableCreateHeightAtPointLookupList.Clear();

        foreach(var entity in Objects)
        {
            if (!entity.Solid)
            {
                continue;
            }

            foreach (var face in entity.Faces)
            {
                if (face.Normal.Y <= 0)
                {
                    continue;
                }

                // As in HeightAtPoint, these vertices get size and rotation applied.
                var cos = MathF.Cos(entity.Rotation);
                var sin = MathF.Sin(entity.Rotation);
                var p0 = TransformVertex(entity.Vertices[face.V1], entity.Size, entity.Position, cos, sin);
                var p1 = TransformVertex(entity.Vertices[face.V2], entity.Size, entity.Position, cos, sin);
                var p2 = TransformVertex(entity.Vertices[face.V3], entity.Size, entity.Position, cos, sin);
                ReusableCreateHeightAtPointLookupList.Add(new HeightAtPointTriangle()
                {
                    P0 = p0.ToVector2Xz(),
                    P1 = p1.ToVector2Xz(),
                    P2 = p2.ToVector2Xz(),
                    P0Y = p0.Y,
                    P1Y = p1.Y,
                    P2Y = p2.Y,
                    MinHeight = Math.Min(Math.Min(p0.Y, p1.Y), p2.Y),
                    MaxHeight = Math.Max(Math.Max(p0.Y, p1.Y), p2.Y),
                    Flat = face.Normal.Y > 0.999f,
                });
            }
        }

        return HeightAtPointLookUp.CreateHeightAtPointLookUp(ReusableCreateHeightAtPointLookupList);
    }

    /// <summary>
    /// Adds one object per shared-world terrain, and only when LoadEntitiesFromWorld is set.
    /// </summary>
    public void Generate(World world)
    {
        if (Globals.LoadEntitiesFromWorld)
        {
            foreach (var terrain in world.SharedWorld.Terrains)
            {
                CreateFromTerrain(terrain);
            }
        }
    }

    /// <summary>
    /// Builds objects from the map's "terrain" layer according to object type, skipping unknown
    /// types. A polygon receives the map object both in its constructor and in Init.
    /// </summary>
    public void Generate(TiledMap map)
    {
        if (map.GetLayer("terrain") is ObjectGroup terrainLayer)
        {
            foreach (var obj in terrainLayer.Objects)
            {
                World3DObject? entity = obj.Type switch
                {
                    "plane" => new World3DPlane(),
                    "cube" => new World3DCube(),
                    "wedge" => new World3DWedge(),
                    "polygon" => new World3DPolygon(obj),
                    "smalltree" => new World3DSmallTree(),
                    _ => null
                };
                if (entity is null)
                {
                    continue;
                }
                entity.Init(obj);
                Objects.Add(entity);
            }
        }
    }

    public void CreateFromTerrain(IEnumerable<Terrain> terrains)
    {
        foreach (var terrain in terrains)
        {
            CreateFromTerrain(terrain);
        }
    }

    /// <summary>
    /// Flattens the terrain mesh into a plain triangle list of three vertices per face.
    /// HighestPoint is the largest Y among those vertices before scale and position are applied, or
    /// float.MinValue for an empty mesh. The object is always solid and unrotated, and carries its
    /// own collision group built from the terrain at zero offset.
    /// </summary>
    public World3DObject CreateFromTerrain(Terrain terrain)
    {
        var verts = new Vector3[terrain.Mesh.Faces.Count * 3];
        var index = 0;
        foreach (var face in terrain.Mesh.Faces)
        {
            verts[index++] = face.V1;
            verts[index++] = face.V2;
            verts[index++] = face.V3;
        }
        var highestPoint = float.MinValue;
        foreach (var v in verts)
        {
            if (v.Y > highestPoint)
            {
                highestPoint = v.Y;
            }
        }
        var entity = new World3DGeneralObject(verts)
        {
            Position = terrain.Position,
            Size = terrain.Scale,
            Solid = true,
            Rotation = 0,
            Invisible = terrain.Invisible,
            HighestPoint = highestPoint,
            CollisionMasks = terrain.CollisionMasks,
        };

        var collisionGroup = new CollisionTerrainGroup(0);
        TerrainToCollisionHelper.AddCollisionFromTerrain(terrain, collisionGroup, Vector2.Zero);
        entity.CollisionGroup = collisionGroup;

        Objects.Add(entity);
        return entity;
    }

    /// <summary>
    /// Only empties the object list; the objects themselves are not disposed here.
    /// </summary>
    public void Dispose()
    {
        Objects.Clear();
    }
}
