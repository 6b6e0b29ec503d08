/*
 * Asks to remove the listed item amounts from the inventory with this id.
 */
using Shared.Models.Items;

namespace ObteRa.MessageModels.Inventories;

public struct RemoveItemsFromInventoryMessage
{
    public Guid InventoryId;
    public ItemAmount[] RemoveItemsArgs;
}
