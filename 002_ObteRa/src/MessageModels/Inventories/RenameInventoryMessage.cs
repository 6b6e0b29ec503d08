/*
 * Value-type message naming an inventory and its new name.
 */
namespace ObteRa.MessageModels.Inventories;

public struct RenameInventoryMessage
{
    public Guid InventoryId;
    public string NewName;
}
