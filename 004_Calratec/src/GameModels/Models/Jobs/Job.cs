using ObteRa.MessageModels.Jobs;
using ObteRa.Models.Job;
using ObteRa.Models.WorkOrders;
using Shared.Data.DataModels;

namespace Calratec.GameModels.Models.Jobs;

/// <summary>
/// A job the client is listening to: the server's model, its work orders, the recipes it can work
/// and the inventories that came with it. Updates change this object in place.
/// </summary>
public class Job
{
    public JobModel Model;
    public List<WorkOrder> WorkOrders = new();
    public List<WorkRecipeModel> Recipes = new();
    public Guid? OutputInventoryId;
    public Guid? StorageInventoryId;

    public WorkOrder? CurrentWorkOrder =>
        Model.CurrentWorkOrderId is { } id ? WorkOrders.Find(workOrder => workOrder.Model.Id == id) : null;

    public Job(JobModel model)
    {
        Model = model;
        SetWorkOrders(model.WorkQueue);
    }

    public void UpdateFromMessage(UpdateJobMessage msg)
    {
        Model.CitizenId = msg.CitizenId;
        Model.CurrentWorkOrderId = msg.CurrentWorkOrderId;
        Model.WorkQueue = msg.WorkQueue;
        SetWorkOrders(msg.WorkQueue);
    }

    /// <summary>
    /// Orders the player already marked for deletion keep that mark while they are still queued.
    /// </summary>
    private void SetWorkOrders(List<WorkOrderModel> workQueue)
    {
        var previous = WorkOrders;
        WorkOrders = new List<WorkOrder>(workQueue.Count);
        foreach (var model in workQueue)
        {
            var workOrder = WorkOrder.FromModel(model);
            workOrder.IsSetForDeletion = previous.Exists(old => old.Model.Id == model.Id && old.IsSetForDeletion);
            WorkOrders.Add(workOrder);
        }
    }
}
