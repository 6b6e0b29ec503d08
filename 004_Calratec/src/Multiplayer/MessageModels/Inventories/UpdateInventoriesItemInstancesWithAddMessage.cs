using Shared.Models.Items;

namespace ObteRa.MessageModels.Inventories;

public class UpdateInventoriesItemInstancesWithAddMessage
{
    public Guid EntityId;
    public List<UpdateInventoryItemInstanceMessage> Updates = new();
    public List<UpdateInventoryMoneyMessage> MoneyUpdates = new();
    /// <summary>
    /// The items the entity (a player) gained, for the pickup text.
    /// </summary>
    public List<ItemAmount> AddedMessages = new();
}
