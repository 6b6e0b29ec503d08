/*
 * Message data pairing an inventory id with its unsigned money total.
 */
namespace ObteRa.MessageModels.Inventories;

public class UpdateInventoryMoneyMessage
{
    public Guid InventoryId;
    public ulong Money;
}
