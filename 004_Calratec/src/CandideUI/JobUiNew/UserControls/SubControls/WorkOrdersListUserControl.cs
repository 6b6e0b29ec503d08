/*
 * Shows a job's work orders in a scrolling list of ten queue-item slots. The slots are created
 * once in the constructor and reused. SetState fills the slots in order with orders that are not
 * marked for deletion, flags the job's current order, and gives every remaining slot an empty
 * state. A null orders state hides the whole list.
 */
namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls;

using System;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.CandideUI.JobUiNew.State;

public class WorkOrdersListUserControl : CandidePanel
{
    private readonly CandideVerticalStackPanel _workOrderStackPanel;
    private readonly CandideVerticalScrollViewer _scrollView;

    public WorkOrdersListUserControl()
    {
        _workOrderStackPanel = new CandideVerticalStackPanel { VerticalAlignment = VerticalAlignment.Top, Padding = new CandideThickness(9, 0, 0, 0) };
        _scrollView = new CandideVerticalScrollViewer {  HorizontalAlignment = HorizontalAlignment.Stretch };
        _scrollView.SetChild(_workOrderStackPanel);

        // Exactly ten slots are created here. SetState and the clearing loop both index into them
        // by position.
        for (var i = 0; i < 10; i++)
        {
            _workOrderStackPanel.AddChild(new CandideQueueItem2 { Width = 130 });
        }
        
        AddChild(_scrollView);
    }

    public void SetState(Guid jobId, JobOrdersState? jobOrdersState)
    {
        if (jobOrdersState is null)
        {
            Visible = false;
            return;
        }

        Visible = true;

        var childIndex = 0;
        foreach (var workOrder in jobOrdersState.WorkOrders)
        {
            // Orders marked for deletion use no slot, so the orders after them move up.
            if(workOrder.IsSetForDeletion) continue;
            
            var queueItem = (CandideQueueItem2)_workOrderStackPanel.GetChild(childIndex);
            // The slot is highlighted as current when the order's id equals the state's
            // CurrentWorkOrderId.
            queueItem.SetState(new QueueItemDisplayState(jobId, workOrder, jobOrdersState.CurrentWorkOrderId == workOrder.Model.Id));
            childIndex++;
        }

        // Slots past the last shown order get a state with no job and no order, so entries left
        // from a longer earlier list are cleared.
        for (; childIndex < 10; childIndex++)
        {
            var queueItem = (CandideQueueItem2)_workOrderStackPanel.GetChild(childIndex);
            queueItem.SetState(new QueueItemDisplayState(null, null, false));
        }
    }

    /// <summary>
    /// Focus goes through the scroll viewer, which picks the focusable element among the slots.
    /// </summary>
    public override CandideUiElement? GetFocusable()
    {
        if (_workOrderStackPanel.ChildrenCount == 0) return null;
        return _scrollView.GetFocusable();
    }
}
