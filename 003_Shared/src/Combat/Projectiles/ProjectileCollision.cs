/*
 * Projectile collision setup; copying this struct copies references, so every copy shares one
 * Whitelist dictionary and one ExtraCollisions list.
 */
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;

namespace Shared.Combat.Projectiles;

public struct ProjectileCollision
{
    public CollisionShape Shape;
    public Dictionary<Guid, float> Whitelist;
    public float MinimumTimeBetweenDamage;
    public List<(Vector3, CollisionShape)> ExtraCollisions;
    public CollisionMasks Mask;
    public bool IgnoreTerrain;
}
