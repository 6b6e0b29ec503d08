/*
 * Names the item to sell by inventory, item id and slot index; the amount may be null.
 */
namespace ObteRa.MessageModels.Shop;

public class SellItemMessage
{
    public Guid InventoryId;
    public Guid ItemId;
    public int SlotIndex;
    public int? Amount;
}
