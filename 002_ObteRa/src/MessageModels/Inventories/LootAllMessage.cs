/*
 * Message data naming source, target and optional equipment inventories, a loot strategy, and
 * whether partial stacks are allowed.
 */
using Shared.Inventory.Models;

namespace ObteRa.MessageModels.Inventories;

public class LootAllMessage
{
    public Guid SourceInventoryId;
    public Guid TargetInventoryId;
    public Guid? EquipmentInventoryId;
    public LootAllStrategy Strategy;
    public bool AllowPartialStack;
}
