using Shared.Constants;
using Shared.Messages;
using Shared.Models.Items;

namespace ObteRa.ServerControllers;

/// <summary>
/// The game state's inventories: made, changed and taken away here. Nothing is sent to the players
/// from here (SimpleInventoryServerManager does that).
/// </summary>
public static class SimpleInventorySController
{
    /// <summary>
    /// Adds an empty inventory of the asked kind to the game state. Equipment inventories take the
    /// standard equipment slots, whatever size is asked.
    /// </summary>
    public static SharedInventoryModel CreateNewInventory(CreateNewInventoryMessage message, bool temporary)
    {
        SlotsFilter[] slotsFilter = message.InventoryType switch
        {
            InventoryType.Equipment => SlotsFilters.StandardEquipmentsSlotsFilter,
            InventoryType.SecondaryEquipment => SlotsFilters.StandardSecondaryEquipmentsSlotsFilters,
            _ => new SlotsFilter[message.InventorySize],
        };
        var inventory = new SharedInventoryModel
        {
            Id = message.NewId ?? Guid.NewGuid(),
            Name = message.NameId.Id ?? string.Empty,
            InventorySlots = new ItemInstanceModel[slotsFilter.Length],
            SlotsFilter = slotsFilter,
            InventoryType = message.InventoryType,
            FilterItemFlags = message.FilteredItemFlags,
            Money = message.Money,
            Temporary = temporary,
            OwnerEntityId = message.OwnerEntityId,
        };
        ServerGameState.Inventories[inventory.Id] = inventory;
        return inventory;
    }
}
