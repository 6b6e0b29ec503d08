namespace Shared.Models.Items;

/// <summary>
/// An item that casts SpellId when used, with SpellTypeArgs for that spell type.
/// </summary>
public class UsableItem
{
    public enum UsableType
    {
        Special,
        Healing,
        Poison,
        HotBarUsable
    }

    public UsableType Type;
    public string? SpellId;
    public object? SpellTypeArgs;
    public int UsesMax = 1;
    public float Cooldown;
}

/// <summary>
/// What an item gives a citizen who consumes it.
/// </summary>
public class CitizenConsumableItem
{
    public string? CitizenAuraId;
    public int? FoodAmount;
    public (string JobId, int Levels)? JobLevelUp;
}
