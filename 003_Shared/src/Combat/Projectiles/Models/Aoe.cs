/*
 * Area spell setting: whether each entity is hit only once.
 */
namespace Shared.Combat.Projectiles.Models;

public struct Aoe
{
    public bool OnlyHitEntitiesOnce;
}
