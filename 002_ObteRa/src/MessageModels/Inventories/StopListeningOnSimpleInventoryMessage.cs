/*
 * Message data naming the inventory to stop listening on.
 */
namespace ObteRa.MessageModels.Inventories;

public class StopListeningOnSimpleInventoryMessage
{
    public Guid InventoryId;
}
