/*
 * Copy of one work order's display values for a queue row, taken once at construction. A missing
 * job id or a null work order yields a disabled state.
 */
using System;
using ObteRa;
using ObteRa.Models.WorkOrders;
using Calratec.GameModels.Models.Jobs;
using Shared.Data.DataModels;

namespace Calratec.CandideUI.JobUiNew.Components;

public class QueueItemDisplayState
{
    public readonly bool Enabled;
    public Guid JobId;
    public Guid WorkOrderId;
    public float Progress = 0;
    public float ProgressVelocity = 0;
    public float RequiredProgress;
    public string Icon;
    public bool IsCurrentOrder = false;
    public bool IsLooping;
    public WorkOrderStatus LatestEvaluatedStatus;
    public bool HasItemsCommitted;

    public QueueItemDisplayState(Guid? jobId, WorkOrder workOrder, bool isCurrentOrder)
    {
        // In that case, every field except Enabled keeps its default. For example, IsCurrentOrder
        // stays false even when true was passed.
        if (!jobId.HasValue || workOrder == null)
        {
            Enabled = false;
            return;
        }
        // True when at least one item ingredient is committed. Committed resource amounts are not
        // counted.
        HasItemsCommitted = workOrder.Model.CommittedIngredients.ItemIngredients.Length != 0;
        Enabled = true;
        JobId = jobId.Value;
        Progress = workOrder.Model.CurrentProgress;
        ProgressVelocity = workOrder.Model.ProgressVelocity;
        RequiredProgress = workOrder.Model.RequiredProgress;
        Icon = workOrder.IconData.Id;
        WorkOrderId = workOrder.Model.Id;
        IsCurrentOrder = isCurrentOrder;
        LatestEvaluatedStatus = workOrder.Model.LatestEvaluatedStatus;
        IsLooping = workOrder.Model.IsRepeatingWorkOrder;
    }
}
