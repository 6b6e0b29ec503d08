/*
 * One chunk of the world at a grid position: an active flag, its entities, its crops keyed by tile
 * point, and two collision terrain groups, one of them for unloaded entities.
 */
using ObteRa.Entities;
using DorleZa.Shared.Serialization.Attributes;
using Shared.Collision;

namespace ObteRa.Models;

public struct ServerWorldChunk
{
    public bool Active;
    public Point Position;

    [Unmanaged]
    public List<ServerEntityModel> Entities;

    [Unmanaged]
    public Dictionary<Point, CropServerModel> Crops;

    public CollisionTerrainGroup CollisionTerrainGroup;
    public CollisionTerrainGroup UnloadedEntityCollisionTerrainGroup;
}
