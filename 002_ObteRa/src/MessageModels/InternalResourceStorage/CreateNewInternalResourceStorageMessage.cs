namespace ObteRa.MessageModels.InternalResourceStorage;

/// <summary>
/// A new resource storage: the resources it takes with their starting amounts, and their maximums.
/// </summary>
public class CreateNewInternalResourceStorageMessage
{
    public Guid NewId;
    public Dictionary<string, int> ResourceAmounts = new();
    public Dictionary<string, int>? MaximumResourceAmounts;
}
