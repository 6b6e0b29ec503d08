/*
 * Message data: an inventory, an unsigned money amount and a float direction.
 */
namespace ObteRa.MessageModels.Inventories;

public class DropMoneyMessage
{
    public Guid InventoryId;
    public ulong DropAmount;
    public float Direction;
}
