namespace Shared.Models.Items;

/// <summary>
/// Inventory kinds that decide which items a slot accepts.
/// </summary>
public enum InventoryType
{
    Default,
    TreasureLootOnly,
    LootOnly,
    Equipment,
    SecondaryEquipment,
    Trash,
    /// <summary>
    /// The goods a carrier holds while they are moved between buildings (a trade route's cargo): it
    /// takes any item, as a Default one (the slot checks know no other kind and throw on it).
    /// </summary>
    Transfer = Default,
    /// <summary>
    /// A character's own bag, the only kind that may be sorted: the server makes it a Default one.
    /// </summary>
    Own = Default,
    // The same values under the names that the client uses.
    Loot = LootOnly
}
