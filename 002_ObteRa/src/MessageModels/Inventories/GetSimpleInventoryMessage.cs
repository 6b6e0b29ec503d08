/*
 * Request data naming a single inventory by its id.
 */
namespace ObteRa.MessageModels.Inventories;

public class GetSimpleInventoryMessage
{
    public Guid InventoryId;
}
