/*
 * Message data for a finished work order: the job, order and recipe ids, a quality value and
 * optional storage updates.
 */
using ObteRa.MessageModels.InternalResourceStorage;

namespace ObteRa.MessageModels.Jobs;

public class WorkOrderFinishedMessage
{
    public Guid JobId;
    public Guid WorkOrderId;
    public string RecipeId;
    public float QualityValue;
    public List<UpdateInternalResourceStorageChangedMessage>? StorageUpdates;
}
