using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Inventories;
using ObteRa.Models.Job;

namespace ObteRa.MessageModels.Jobs;

/// <summary>
/// The answer to a client that asks for a job and listens to it: the job as it stands, and what its
/// window shows beside it (its shops, recipe groups, citizen, output and storage inventories, its
/// building's resource storage and sources, its work queue). A part that the job has not is null.
/// </summary>
public class GetJobResponse
{
    public Guid Id;
    public string BaseId = string.Empty;
    public Guid? BuildingId;
    public Guid? CitizenId;
    public Guid? CurrentWorkOrderId;
    public JobUserSettings UserSettings;

    public GetShopResponse? GetShopResponse;
    public GetWorkRecipeGroupsResponse? GetWorkRecipeGroupsResponse;
    public GetCitizenResponse? GetCitizenResponse;
    public GetSimpleInventoryResponse? GetOutputInventoryResponse;
    public GetInventoryAndAvailableStuffResponse? GetStorageInventoryAndAvailableStuff;
    public GetResourceStorageAndAvailableStuffResponse? GetResourceStorageAndAvailableStuff;
    public GetSourcesResponse? GetSourcesResponse;
    public GetWorkQueueResponse? GetWorkQueueResponse;

    public JobModel ToJobModel() => new()
    {
        Id = Id,
        BaseId = BaseId,
        BuildingId = BuildingId,
        CitizenId = CitizenId,
        CurrentWorkOrderId = CurrentWorkOrderId,
        WorkQueue = GetWorkQueueResponse?.WorkQueue ?? new(),
        UserSettings = UserSettings,
        InfrastructureSources = GetSourcesResponse?.InfrastructureSources ?? new(),
    };
}
