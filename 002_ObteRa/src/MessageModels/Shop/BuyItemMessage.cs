/*
 * A purchase giving the store, item data, amount, target inventory, optional target slot and a job
 * id.
 */
namespace ObteRa.MessageModels.Shop;

public class BuyItemMessage
{
    public string StoreId;
    public string ItemData;
    public int Amount;
    public Guid TargetInventoryId;
    public int? TargetSlotIndex;
    public Guid JobId;
}
