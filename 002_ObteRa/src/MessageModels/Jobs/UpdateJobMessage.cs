using ObteRa.Models.WorkOrders;

namespace ObteRa.MessageModels.Jobs;

/// <summary>
/// What changed on a job: who works it, which order is being worked and the queue.
/// </summary>
public class UpdateJobMessage
{
    public Guid Id;
    public Guid? CitizenId;
    public Guid? CurrentWorkOrderId;
    public List<WorkOrderModel> WorkQueue = new();
}
