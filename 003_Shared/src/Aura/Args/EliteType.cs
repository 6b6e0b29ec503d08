namespace Shared.Aura.Args;

/// <summary>
/// Elite variants; Blazing is 0 and is therefore the default.
/// </summary>
public enum EliteType
{
    Blazing = 0,
    Demonic,
    Verdant,
    Teleporting,
    // Values that only the client tells apart.
    Berserker = 4,
    Spellbreaker = 5,
    Stalwart = 6,
    Vanguard = 7
}
