namespace Shared.Combat;

/// <summary>
/// None equal to 2 means no effect is shown; Normal is 0.
/// </summary>
public enum DamageVfxModifier : byte
{
    Normal = 0,
    Small = 1,
    None = 2,
    // Modifiers that the client's blood rules tell apart.
    Accurate = 3,
    Critical = 4,
    Large = 5,
    // The same modifier under the name that the client uses.
    Actual = Normal,
    // The same values under the names that the client uses.
    Default = Normal,
    // Bigger than Large.
    Humongous = 6
}
