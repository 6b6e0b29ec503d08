namespace Shared.Combat;

/// <summary>
/// None equal to 2 means no effect is shown; Normal is 0.
/// </summary>
public enum DamageVfxModifier : byte
{
    Normal = 0,
    Small = 1,
    None = 2,
}
