/*
 * Interface giving shared code terrain height, terrain and projectile collision tests, tile
 * acceleration, collision groups, world bounds and a client check.
 */
using DorleZa.Shared.Collision;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Collision;
using Shared.Entity;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace Shared.Interfaces.World;

public interface IWorldHandler
{
    bool IsClient();
    float HeightAtPoint(Vector2 position, float z);
    /// <summary>
    /// position2 and velocity are passed by ref, so the implementation can change the caller's
    /// values; nextPosition is passed by value.
    /// </summary>
    void CheckTerrainCollision(EntityWrapper entity, ref Vector2 position2, ref Vector3 velocity, Vector2 nextPosition,
        float positionZ, CollisionMasks collisionMask, CollisionShape collisionShape);
    float GetTileAccelerationBoost(Vector2 position);
    CollisionData CheckProjectileVsTerrainCollision(Vector3 position, CollisionShape collisionShape,
        CollisionMasks mask);
    CollisionSpecialGroup GetEntityCollisionGroup();
    RectangleF GetWorldBounds();
    CollisionTerrainGroup GetTerrainCollisionGroup();
}
