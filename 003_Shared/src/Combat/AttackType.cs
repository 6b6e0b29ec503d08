namespace Shared.Combat;

/// <summary>
/// One bit per kind, so a single attack can combine several kinds.
/// </summary>
[Flags]
public enum AttackType : byte
{
    Undefined = 0,
    None = Undefined,
    Melee = 1 << 0,
    Magic = 1 << 1,
    Range = 1 << 2,
    Throwing = 1 << 3,
    Shield = 1 << 4,
    Siege = 1 << 5,
    // The same values under the names that the client uses.
    MeleeSwing = Melee,
    Skill = Magic,
    // Values that only the client tells apart.
    SingleTarget = 1 << 6,
    AreaOfEffect = 1 << 7,
    Throw = Throwing,
    Catapulted = Siege
}
