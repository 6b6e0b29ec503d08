using DorleZa.Shared.Collision;
using DorleZa.Shared.Models;
using Shared.Collision;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Interfaces.World;
using Shared.Models;

namespace ObteRa.World;

/// <summary>
/// The world as a server world's entities and projectiles see it: its entities collide with each
/// other in the world's entity system; the server keeps no terrain shapes or heights, so its ground
/// is flat at height 0 and blocks nothing; the ground's tiles speed up what moves on them; the
/// world's bounds are those of the world's tiles, with a 200-pixel margin.
/// </summary>
public class ServerWorldHandlerBridge(EntitySystem system) : IWorldHandler
{
    public bool IsClient() => false;

    public float HeightAtPoint(Vector2 position, float z) => 0;

    public void CheckTerrainCollision(EntityWrapper entity, ref Vector2 position2, ref Vector3 velocity, Vector2 nextPosition,
        float positionZ, CollisionMasks collisionMask, CollisionShape collisionShape)
    {
    }

    public float GetTileAccelerationBoost(Vector2 position)
    {
        (int tileX, int tileY) = WorldTileHelper.GetTilePosition(position.X, position.Y);
        WorldTile[,] tiles = ServerGameState.WorldTiles;
        return tileX >= 0 && tileY >= 0 && tileX < tiles.GetLength(0) && tileY < tiles.GetLength(1)
            ? TileDataBase.Grounds[(int)tiles[tileX, tileY].Ground].AccelerationBoost
            : 0f;
    }

    public CollisionData CheckProjectileVsTerrainCollision(Vector3 position, CollisionShape collisionShape, CollisionMasks mask)
    {
        return CollisionData.NoCollision;
    }

    public CollisionSpecialGroup GetEntityCollisionGroup() => system.CollisionGroup;

    public RectangleF GetWorldBounds()
    {
        var bounds = new RectangleF(0, 0, ServerGameState.WorldTiles.GetLength(0) * FarmGame.WORLD_TILE_SIZE, ServerGameState.WorldTiles.GetLength(1) * FarmGame.WORLD_TILE_SIZE);
        bounds.Inflate(200, 200);
        return bounds;
    }

    public CollisionTerrainGroup GetTerrainCollisionGroup() => null!;
}
