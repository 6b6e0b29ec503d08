namespace Shared.Combat;

/// <summary>
/// Impact kinds use 0 to 13; Hidden at 0x40 is a separate bit above them.
/// </summary>
public enum DamageVfxType : byte
{
    //Impact
    Default = 0,
    Slashing = 1,
    Piercing = 2,
    Bludgeoning = 3,
    Enchanting = 4,
    Incinerating = 5,
    Explosive = 6,
    Sword = 7,
    Spear = 8,
    Arrow = 9,
    Sledgehammer = 10,
    Laser = 11,
    Dagger = 12,
    PhysicalHit = 13,
    // The same impacts under the names that the spell tables use.
    Physical = PhysicalHit,
    Fire = Incinerating, FireBurn = Incinerating,
    Lightning = Enchanting, Cold = Enchanting, AcidBurn = Enchanting, AcidIce = Enchanting, Confusion = Enchanting,
    Explosion = Explosive, ExplosionRecoil = Explosive, SiegeRecoil = Explosive,
    CriticalFucker = Slashing,
    //Depth/area
    Hidden = 0x40, //64
}
