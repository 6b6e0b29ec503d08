namespace Shared.Inventory.Models;

/// <summary>
/// Picks how looted items are distributed between inventories.
/// </summary>
public enum LootAllStrategy
{
    Normal,
    OnlyPutAmmunitionInPriorityInventory,
    // The priority (equipment) inventory is tried first for every item.
    EquipmentFirst = Normal,
}

/// <summary>
/// StartInEnd makes the slot search begin at the end of the inventory.
/// </summary>
public struct SearchStrategy
{
    public bool StartInEnd;
}
