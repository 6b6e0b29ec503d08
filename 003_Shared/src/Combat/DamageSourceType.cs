namespace Shared.Combat;

/// <summary>
/// Byte-sized because it is small enough to fit in one byte.
/// </summary>
public enum DamageSourceType : byte
{
    Impact,
    DamagingArea,
    Aura,
    // A heal's, which no hit carries.
    HEAL,
    // The same values under the names that the client uses.
    Attack = Impact,
    EntityMeleeHit = Impact,
    Entity = Impact,
    Player = Impact,
    Physical = Impact,
    Regular = DamagingArea,
    SWING = Impact,
    Weapon = Impact,
    Weapons = Impact,
    Tool = DamagingArea,
    Satchel = Impact,
    MonsterAggro = Impact,
    Other = Impact,
    Structure = DamagingArea,
    Environment = DamagingArea,
    SPELL = DamagingArea,
    // The server's name for a projectile's hit, which projectiles cast as Impact.
    MobProjectile = Impact,
    // A swing (a cone attack casts DamagingArea) and a projectile's hit, which the client tells apart.
    Melee = DamagingArea,
    Ranged = Impact,
    // A player's swing, to which a resource's tool rules apply.
    Vitals = DamagingArea,
    // Values that only the client tells apart.
    UserActionBlocked = 5
}
