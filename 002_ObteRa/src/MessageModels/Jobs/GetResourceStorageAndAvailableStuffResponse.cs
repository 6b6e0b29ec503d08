using ObteRa.Models;

namespace ObteRa.MessageModels.Jobs;

/// <summary>
/// The resource storage of a job's building, with how much of each resource the town has for it.
/// </summary>
public class GetResourceStorageAndAvailableStuffResponse
{
    public InternalResourceStorageModel Model = null!;
    public Dictionary<string, int> AvailableResources = new();
}
