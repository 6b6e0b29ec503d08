using ObteRa.Models.WorkOrders;

namespace ObteRa.MessageModels.Jobs;

/// <summary>
/// The work orders queued at a job, in their order.
/// </summary>
public class GetWorkQueueResponse
{
    public List<WorkOrderModel> WorkQueue = new();
}
