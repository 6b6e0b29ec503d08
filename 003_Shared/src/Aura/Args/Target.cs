namespace Shared.Aura.Args;

/// <summary>
/// Target of an aura effect; Self is the default value 0.
/// </summary>
public enum Target
{
    Self = 0,
    Target,
    TargetGround,
    ProjectilePosition,
    // The same values under the names that the client uses.
    Caster = Self,
    Enemy = Target,
    Attacker = Target
}
