namespace ObteRa.MessageModels.Jobs;

/// <summary>
/// A work order to take off a job's queue.
/// </summary>
public class CancelWorkOrderMessage
{
    public Guid JobId;
    public Guid WorkOrderId;
}
