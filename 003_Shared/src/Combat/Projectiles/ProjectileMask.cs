using System.Runtime.CompilerServices;
using DorleZa.Shared.Collision;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Components;

namespace Shared.Combat.Projectiles;

public static class ProjectileMaskExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static bool HasFlags(this ProjectileMask mask, ProjectileMask flag) => (mask & flag) == flag;
    
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void SetFlag(this ref ProjectileMask mask, ProjectileMask flags) => mask |= flags;
    
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void RemoveFlag(this ref ProjectileMask mask, ProjectileMask flags) => mask = (ProjectileMask) ((short)mask & ~(short)flags);
    
    [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
    public static void ToggleFlag(this ref ProjectileMask mask, ProjectileMask flags) => mask ^= flags;
}

public struct Cast
{
    public CastSpell Spell;
    public short ProjectilePartIndex;
    /// <summary>
    /// A null victim means terrain. The hit goes to the spell along with the projectile slot.
    /// </summary>
    public void Hit(EntityWrapper? victim, CollisionData data, int projectileId)
    {
        Spell.ProjectileHit(new ProjectileHitData() { CollisionData = data, ProjectileId = projectileId, Victim = victim});
    }
}
