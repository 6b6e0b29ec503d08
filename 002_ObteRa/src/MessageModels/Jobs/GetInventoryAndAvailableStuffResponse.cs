using Shared.Models.Items;

namespace ObteRa.MessageModels.Jobs;

/// <summary>
/// A job's storage inventory, with how many of each item the town has for it.
/// </summary>
public class GetInventoryAndAvailableStuffResponse
{
    public SharedInventoryModel Model = null!;
    public Dictionary<string, int> AvailableItemIds = new();
}
