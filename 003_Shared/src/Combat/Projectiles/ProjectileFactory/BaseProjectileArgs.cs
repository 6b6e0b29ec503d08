/*
 * Common projectile creation arguments: visual and display ids, lifetime, angle and velocity,
 * terrain and collision switches, entity attachment, the CastSpell, and an absolute Position
 * beside an entity-relative offset that can follow the entity's forward direction.
 */
using Microsoft.Xna.Framework;
using Shared.Combat.Spells.Casting;

namespace Shared.Combat.Projectiles.ProjectileFactory;

public struct BaseProjectileArgs
{
    public string ProjectileSpacVfxId;
    public string ProjectileDisplayId;
    public float MaxProjectileLifeLength;
    public bool IgnoreTerrain;
    public float Angle;
    public float Velocity;
    public bool CanHaveVelocity;
    public bool IgnoreCollisions;
    public bool AttachProjectileToEntity;
    public CastSpell CastSpell;
    public Vector3 Position;
    public Vector3 RelativeEntityPosition;
    public bool IsRelativeToEntityForward;
    public float MinimumTimeBetweenDamage;
}
