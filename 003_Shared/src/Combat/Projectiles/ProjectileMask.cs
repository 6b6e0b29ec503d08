/*
 * Defines the bit mask that marks which component arrays of a ProjectileSystem slot are in use,
 * with helpers to test and change it, and the Cast component that links a projectile to its spell.
 * A slot whose mask is None counts as free. HasFlags on a composite value such as Collidable is
 * true only when every bit in it is set.
 */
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
    /// Forwards the hit to the spell's ProjectileHit; victim is null for terrain hits.
    /// </summary>
    public void Hit(EntityWrapper? victim, CollisionData data, int projectileId)
    {
        Spell.ProjectileHit(new ProjectileHitData() { CollisionData = data, ProjectileId = projectileId, Victim = victim});
    }
}

/// <summary>
/// Each component has its own bit, so removing one leaves the others, Position among them, set.
/// </summary>
[Flags]
public enum ProjectileMask : short
{
    None = 0,
    Position = 1 << 0,
    Velocity = 1 << 1,
    Drawable = 1 << 2,
    Collision = 1 << 3,
    Casted = 1 << 4,
    Animated = 1 << 5,
    Area = 1 << 6,
    Damage = 1 << 7,
    Emitter = 1 << 8,
    Lightsource = 1 << 9,
    MeshTransform = 1 << 10,
    Attachable = 1 << 11,
    AudioEvent = 1 << 12,
    OnRemoveAudio = 1 << 13,
    /// <summary>
    /// These composites serve as system filters: Movable for UpdateMove, Collidable for
    /// CheckCollision and Aoe for UpdateAoe.
    /// </summary>
    Movable = Position | Velocity,
    Collidable = Position | Collision,
    Aoe = Area | Position
}
