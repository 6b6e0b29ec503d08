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
    Trash
}
