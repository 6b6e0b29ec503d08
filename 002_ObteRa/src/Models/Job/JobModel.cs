using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Models.WorkOrders;
using Shared.Data.DataModels;

namespace ObteRa.Models.Job;

/// <summary>
/// A job of a building (or of no building): the citizen who works it, its queue of work orders
/// and the order being worked. The sources of its building are found again on load.
/// </summary>
public class JobModel
{
    public Guid Id;
    public string BaseId = string.Empty;
    public Guid? BuildingId;
    public Guid? CitizenId;
    public Guid? CurrentWorkOrderId;
    public List<WorkOrderModel> WorkQueue = new();
    public JobUserSettings UserSettings;
    [Unmanaged] public List<SourceModel> InfrastructureSources = new();

    public static JobModel FromJobData(JobData job, Guid id, Guid? buildingId)
    {
        return new JobModel { Id = id, BaseId = job.Id, BuildingId = buildingId };
    }
}
