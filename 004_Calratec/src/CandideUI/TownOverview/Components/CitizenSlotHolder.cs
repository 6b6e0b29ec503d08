/*
 * Shows one building citizen slot on the town map as a small icon that can be dragged from and
 * dropped onto. Assigning CitizenSlot refreshes the icon and, for an empty slot, the tooltip.
 * Pickup hands out a CitizenDraggableHolderContent with this holder as its origin. Each frame,
 * Update reports the hovered citizen to the shared TownOverviewControl. InternalDraw reads that
 * control's hovered and dragged citizen ids, so a slot lights up when its citizen is hovered or
 * dragged in the list.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.TownOverview.Components;
using Calratec.Database;
using Calratec.GameModels.Models.Citizens;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using ObteRa.Database;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Text;

namespace Calratec.CandideUI.TownOverview.Components;

public class CitizenSlotHolder : CandideHolderBase
{
    private readonly TownOverviewControl _townOverviewControl;
    override public CandideHolderType Type => CandideHolderType.CitizenSlot;

    /// <summary>
    /// Must be set before Update or drawing, since both read its members directly.
    /// </summary>
    private CitizenSlot _citizenSlot;
    public CitizenSlot CitizenSlot
    {
        get => _citizenSlot;
        set
        {
            _citizenSlot = value;
            // The setter is the only place that refreshes the icon and tooltip, so changes made
            // inside the current CitizenSlot object do not show until it is assigned again.
            OnCitizenSlotChanged();
        }
    }
    
    private readonly CandideIcon _icon;

    protected readonly CandidePanel Panel;

    public CitizenSlotHolder(TownOverviewControl townOverviewControl)
    {
        _townOverviewControl = townOverviewControl;
        
        AcceptsPickup = true;
        AcceptsDrop = true;

        _icon = new CandideIcon(IconFlag.Small);
        var iconSize = CandideIcon.GetIconSizeForFlags(IconFlag.Small);
        // The panel is sized exactly to the small icon, with 2 units of padding around it.
        Panel = new CandidePanel
        {
            Width = (int)iconSize.X, 
            Height = (int)iconSize.Y,
            Padding = new CandideThickness(2)
        };
        Panel.AddChild(_icon, false);
        SetChild(Panel);
    }
    
    private void OnCitizenSlotChanged()
    {
        // The job may be null; the empty-slot tooltip then uses the generic available-slot text
        // instead of naming the job.
        var job = JobDataBase.GetJobOrNull(_citizenSlot.JobBaseId);
        
        // An occupied slot sets only the icon and leaves GetTooltipContent as it was.
        if (_citizenSlot.Citizen != null)
        {
            var citizenData = CitizenDataBase.GetCitizenOrMissing(_citizenSlot.Citizen.CitizenBaseId);
            _icon.Icon = citizenData.IconId;
        }
        else
        {
            _icon.Icon = null;
            GetTooltipContent = () =>
            [
                new CandideTextLabel { Text = job == null ? StringDefinitions.GetString("Citizens_AvailableSlot") : string.Format(StringDefinitions.GetString("Citizens_AvailableJobSlot"), job.GetName(true)) },
            ];
        }
    }

    /// <summary>
    /// Returns null for a disabled or empty slot, so nothing is picked up. A CitizenId without a
    /// Citizen object means the client state is out of step, and this throws.
    /// </summary>
    public override ICandideDraggableHolderContent? GetPickupContent()
    {
        if (!Enabled) return null;
        if (!_citizenSlot.CitizenId.HasValue) return null;
        if (_citizenSlot.Citizen == null)
        {
            throw new IxbelioDevelopmentException("CitizenId was set but Citizen was null? Client has missed updating the values");
        }
        return new CitizenDraggableHolderContent(this, _citizenSlot.CitizenId.Value, _citizenSlot.Citizen.CitizenBaseId);
    }

    public override void Update(GameTime gameTime)
    {
        if (IsHovered)
        {
            if (_citizenSlot.Citizen != null)
                _townOverviewControl.SlotHoveredCitizenId = _citizenSlot.Citizen.Id;
        }
        
        // An empty slot is drawn at half opacity unless it is hovered.
        if (IsHovered || _citizenSlot.IsOccupied)
        {
            Opacity = 1;
        }
        else
        {
            Opacity = 0.5f;
        }

        base.Update(gameTime);
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        var citizenId = CitizenSlot.CitizenId;
        // Uses the hover sheet when this slot's citizen is hovered while a different citizen is
        // dragged, or when this slot's citizen is dragged while another is hovered. For an empty
        // slot citizenId is null, so neither side can match it.
        if ((_townOverviewControl.HoveredCitizen.HasValue && _townOverviewControl.HoveredCitizen.Value == citizenId && _townOverviewControl.DraggedCitizenId.HasValue && _townOverviewControl.DraggedCitizenId.Value != citizenId) || 
            (_townOverviewControl.DraggedCitizenId.HasValue && (_townOverviewControl.DraggedCitizenId.Value == citizenId && _townOverviewControl.HoveredCitizen.HasValue && _townOverviewControl.HoveredCitizen.Value != citizenId)))
        {
            context.DrawSprite9Box(BorderBounds.Width, BorderBounds.Height, Silver_HoverSheet, BorderBounds.Location.ToVector2(), Vector2.One);
            Child?.Draw(context);
        }
        else if (!IsHovered && _townOverviewControl.HoveredCitizen.HasValue && _townOverviewControl.HoveredCitizen.Value == _citizenSlot.CitizenId)
        {
            context.DrawSprite9Box(BorderBounds.Width, BorderBounds.Height, Silver_ClickSheet, BorderBounds.Location.ToVector2(), Vector2.One);
            Child?.Draw(context);
        }
        else
        {
            base.InternalDraw(context);
        }
    }
}
