using Shared.Models.Items;

namespace ObteRa.MessageModels.Inventories;

/// <summary>
/// The item now in a slot of an inventory (null: the slot is empty); Highlight has the client show
/// the slot as new. AuraId names an aura the item just gained.
/// </summary>
public class UpdateInventoryItemInstanceMessage
{
    public Guid InventoryId;
    public int SlotIndex;
    public ItemInstanceModel? ItemInstance;
    public bool Highlight;
    public string? AuraId;
}

/// <summary>
/// Changes to the slots and money of several inventories at once.
/// </summary>
public class UpdateInventoriesItemInstancesMessage
{
    public List<UpdateInventoryItemInstanceMessage> Updates = new();
    public List<UpdateInventoryMoneyMessage> MoneyUpdates = new();
}
