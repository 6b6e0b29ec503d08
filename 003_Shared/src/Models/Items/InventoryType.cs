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
    /// A character's own bag, the only kind that may be sorted.
    /// </summary>
    Own,
    // The same values under the names that the client uses.
    Loot = LootOnly
}
