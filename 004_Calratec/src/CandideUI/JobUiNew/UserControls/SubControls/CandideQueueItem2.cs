/*
 * Shows one entry of a job's work-order queue. A status panel on the left removes the order when
 * clicked, and a holder shows the order icon with a progress bar or a stopped warning; a repeat
 * icon sits over the corner. The entry's state is replaced through SetState, which lets
 * OnStateUpdated compare the old and new state to set visibility and refresh the parts. The
 * tooltip is built each time from the live work order, looked up by job and order id.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.GameModels.Models.Jobs;
using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using ObteRa.Models.WorkOrders;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Text;

namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls;

public class CandideQueueItem2 : CandidePanel
{
    /// <summary>
    /// Starts as a disabled state, so the entry is hidden until SetState receives an enabled one.
    /// </summary>
    private QueueItemDisplayState _state;
    private readonly CandideHorizontalProgressBar _progressBar;
    private readonly CandideIcon _icon;
    private readonly CandideIcon _repeatIcon;
    private readonly QueueItemStatusPanel _statusPanel;
    public readonly CandideHolderBase HolderPanel;
    private readonly CandideTextLabel _statusText;
    private readonly CandideGrid _mainGrid;

    public CandideQueueItem2()
    {
        // Outer layout: the status panel in the Auto column, the holder filling the rest.
        _mainGrid = new CandideGrid
        {
            ColumnsProportions = { Proportion.Auto, Proportion.Fill }
        };
        _state = new QueueItemDisplayState(null, null, false);
        _progressBar = new CandideHorizontalProgressBar
        {
            GridColumn = 1,
            VerticalAlignment = VerticalAlignment.Center,
            Width = 100
        };
        _statusText = new CandideTextLabel
        {
            GridColumn = 1,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
            Visible = false
        };
        _icon = new CandideIcon(IconFlag.Huge)
        {
            GridColumn = 0,
            Margin = new CandideThickness(2, 0, 2, 0)
        };
        _statusPanel = new QueueItemStatusPanel(OnClick, this)
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            GridColumn = 0,
            Width = 22,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        _repeatIcon = new CandideIcon(IconFlag.Default)
        {
            Icon = "refresh",
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Visible = false
        };
        // The progress bar and the status text share column 1, so the warning text covers the
        // bar's slot when it is shown.
        var candideGrid = new CandideGrid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ColumnsProportions = { Proportion.Auto, Proportion.Fill }
        };
        candideGrid.AddChild(_icon);
        candideGrid.AddChild(_progressBar);
        candideGrid.AddChild(_statusText);

        HolderPanel = new CandideHolderBase
        {
            Padding = new CandideThickness(1, 3, 4, 2),
            GridColumn = 1
        };
        HolderPanel.SetChild(candideGrid);
        _mainGrid.AddChild(_statusPanel);
        _mainGrid.AddChild(HolderPanel);
        // Returns an empty tooltip when the entry is disabled or the job or order cannot be found.
        // For a repeating order, a yellow "Buildings_Repeating" label is put at the top.
        HolderPanel.GetTooltipContent = () =>
        {
            if (!_state.Enabled || !GameState.TryGetActiveJob(_state.JobId, out Job? job) || !GameState.TryGetWorkOrderForJob(job, _state.WorkOrderId, out Calratec.GameModels.Models.Jobs.WorkOrder? workOrder))
            {
                return Array.Empty<CandideUiElement>();
            }
            var list = CandideTooltipHelper.BuildWorkOrderOutputTooltip(workOrder);
            if (workOrder.Model.IsRepeatingWorkOrder)
            {
                list.Insert(0, new CandideTextLabel
                {
                    StringId = "Buildings_Repeating",
                    TextColor = StyleHelper.TextYellowColor
                });
            }

            return list;
        };
        HolderPanel.GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Right;
        AddChild(_mainGrid);
        AddChild(_repeatIcon);
    }

    /// <summary>
    /// Clicks on a disabled entry do nothing; otherwise the order is removed through JobUiContext
    /// with the cancel sound.
    /// </summary>
    private void OnClick(Guid workOrderId)
    {
        if (!_state.Enabled)
        {
            return;
        }

        SoundPlayer.PlayEventOneShot("event:/interface/cancel");
        JobUiContext.UserRemoveWorkOrder(workOrderId);
    }

    public void SetState(QueueItemDisplayState state)
    {
        // OnStateUpdated runs before the assignment so it still sees the previous state.
        OnStateUpdated(_state, state);
        _state = state;
    }

    public void OnStateUpdated(QueueItemDisplayState oldState, QueueItemDisplayState newState)
    {
        // Going from enabled to disabled also resets the progress bar. Staying disabled only hides
        // the entry.
        if (oldState.Enabled && !newState.Enabled)
        {
            _progressBar.Progress = 0;
            Visible = false;
            return;
        }

        if (!newState.Enabled)
        {
            Visible = false;
            return;
        }

        Visible = true;
        _repeatIcon.Visible = newState.IsLooping;
        // The bar's fill is the ratio of progress to required progress.
        _progressBar.Progress = newState.Progress / newState.RequiredProgress;
        _icon.Icon = newState.Icon;
        _statusPanel.UpdateData(newState.WorkOrderId, newState.IsCurrentOrder);
        HolderPanel.SpecialActive = newState.IsLooping;
        // A status that names why the order cannot run (neither Ok nor Executing) shows the stopped
        // warning over the progress column.
        if (newState.LatestEvaluatedStatus is not (WorkOrderStatus.Ok or WorkOrderStatus.Executing))
        {
            _statusText.StringId = "Job_Stopped";
            _statusText.TextColor = StyleHelper.TextWarningColor;
            _statusText.Visible = true;
        }
        else
        {
            _statusText.Visible = false;
        }
    }

    /// <summary>
    /// Disabling also resets the state to an empty disabled one. If the entry was enabled, this
    /// also zeroes its progress bar.
    /// </summary>
    public void SetEnabled(bool enabled)
    {
        if (enabled)
        {
            Enabled = true;
            Visible = true;
            return;
        }

        Enabled = false;
        Visible = false;
        SetState(new QueueItemDisplayState(null, null, false));
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
    }

    /// <summary>
    /// Focus is delegated to the outer grid holding the status panel and the holder.
    /// </summary>
    public override CandideUiElement? GetFocusable()
    {
        return _mainGrid.GetFocusable();
    }
}
