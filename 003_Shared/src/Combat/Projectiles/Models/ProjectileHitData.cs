/*
 * One projectile hit: the projectile's id, the collision data and the victim entity.
 */
using DorleZa.Shared.Collision;
using Shared.Entity;

namespace Shared.Combat.Projectiles.Models;

public struct ProjectileHitData
{
    public int ProjectileId;
    public CollisionData CollisionData;
    public EntityWrapper Victim;
}
