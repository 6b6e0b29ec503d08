namespace Shared.Aura.Args;

/// <summary>
/// Elite variants; Blazing is 0 and is therefore the default.
/// </summary>
public enum EliteType
{
    Blazing = 0,
    Demonic,
    Verdant,
    Teleporting
}
