namespace ObteRa.MessageModels.Inventories;

public class UpdateInventoriesItemInstancesWithAddMessage
{
    public Guid EntityId;
    public List<UpdateInventoryItemInstanceMessage> Updates = new();
    public List<UpdateInventoryMoneyMessage> MoneyUpdates = new();
    public List<InventoryListenerUpdate> AddedMessages = new();
}
