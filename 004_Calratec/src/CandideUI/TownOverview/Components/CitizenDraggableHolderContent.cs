/*
 * Represents a citizen picked up from a holder during drag and drop, and turns the drop into town
 * manager calls. OnDroppedOnHolder first checks that the origin holder is set, then dispatches on
 * the target holder's type. A drop on the citizen list unassigns the citizen from its origin slot,
 * and a drop on a slot assigns or switches. OnDropped handles a release over no holder. The origin
 * holder is kept as Parent, so every decision depends on where the drag began as well as where it
 * ends.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.TownOverview.Components;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Citizens;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Database;

namespace Calratec.CandideUI.TownOverview.Components;

public class CitizenDraggableHolderContent : ICandideDraggableHolderContent
{
    /// <summary>
    /// Identifies the citizen instance that the manager calls act on; the base data id passed to
    /// the constructor is used only to look up the icon.
    /// </summary>
    public readonly Guid CitizenId;
    public CandideHolderContentType ContentType => CandideHolderContentType.Citizen;
    public IconData IconData { get; }
    
    public CandideHolderBase Parent { get; }
    
    public CitizenDraggableHolderContent(CandideHolderBase parent, Guid citizenId, string citizenBaseDataId)
    {
        Parent = parent;
        CitizenId = citizenId;
        
        var citizenData = CitizenDataBase.GetCitizenOrMissing(citizenBaseDataId);
        // Looked up once here through the citizen's base data, so the icon stays fixed for the
        // lifetime of this drag content.
        IconData = IconDataBase.GetIconOrMissing(citizenData.IconId);
    }

    public bool OnDroppedOnHolder(CandideHolderBase holder)
    {
        // A missing origin holder rejects the drop before any dispatch on the target type.
        if (!IsValidComponent(Parent, CitizenId)) return false;
        
        switch (holder.Type)
        {
            case CandideHolderType.Undefined:
                return OnDroppedOnHolderUndefined(holder);
            case CandideHolderType.CitizenSlot:
                return OnDroppedOnHolderCitizenSlot(holder);
        }
        
        // Target types other than Undefined and CitizenSlot are not handled, and the drop is
        // reported as rejected.
        return false;
    }

    /// <summary>
    /// Called when the drag ends over no target holder. Only a drag from a slot changes game state,
    /// by unassigning the citizen; every origin returns true.
    /// </summary>
    public bool OnDropped()
    {
        switch (Parent.Type)
        {
            case CandideHolderType.CitizenSlot:
                if (Parent is CitizenSlotHolder slot)
                {
                    TownsManager.UnassignCitizenFromSlot(CitizenId, slot.CitizenSlot.Id, slot.CitizenSlot.BuildingId);
                }
                break;
        }

        return true;
    }
    
    /// <summary>
    /// Handles a drop onto an Undefined-type holder, which must be the town citizen list. Only a
    /// drag that started in a slot succeeds, by unassigning the citizen; a drag from the list back
    /// onto the list returns false.
    /// </summary>
    private bool OnDroppedOnHolderUndefined(CandideHolderBase holder)
    {
        if (holder is not TownOverviewCitizenHolder)
        {
            WarningHelper.Warning($"Target holder was of type {CandideHolderType.Undefined} but not {nameof(TownOverviewCitizenHolder)}");
            return false;
        }
        
        switch (Parent.Type)
        {
            case CandideHolderType.CitizenSlot:
                if (Parent is CitizenSlotHolder originSlot)
                {
                    TownsManager.UnassignCitizenFromSlot(CitizenId, originSlot.CitizenSlot.Id, originSlot.CitizenSlot.BuildingId);
                }
                return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Handles a drop onto a slot. From an Undefined origin (the list), the citizen is switched if
    /// game state already has a slot for them and is newly assigned otherwise. From another slot,
    /// the two slots are switched by their ids and building ids.
    /// </summary>
    private bool OnDroppedOnHolderCitizenSlot(CandideHolderBase holder)
    {
        if (holder is not CitizenSlotHolder slot)
        {
            WarningHelper.Warning($"Target holder was of type {CandideHolderType.CitizenSlot} but not {nameof(CitizenSlotHolder)}");
            return false;
        }
        
        switch (Parent.Type)
        {
            case CandideHolderType.Undefined:
                if (GameState.TryGetCitizenSlotForCitizenId(CitizenId, out var originCitizenSlot))
                {
                    TownsManager.SwitchCitizenSlots(CitizenId, originCitizenSlot.Id, originCitizenSlot.BuildingId, slot.CitizenSlot.Id, slot.CitizenSlot.BuildingId);
                }
                else
                {
                    TownsManager.AssignCitizenToSlot(CitizenId, slot.CitizenSlot.Id, slot.CitizenSlot.BuildingId);
                }

                break;

            case CandideHolderType.CitizenSlot:
                if (Parent is not CitizenSlotHolder originSlotHolder)
                {
                    return false;
                }
                
                TownsManager.SwitchCitizenSlots(CitizenId, originSlotHolder.CitizenSlot.Id, originSlotHolder.CitizenSlot.BuildingId, slot.CitizenSlot.Id, slot.CitizenSlot.BuildingId);
                break;

            default:
                return false;
        }
        
        return true;
    }


    /// <summary>
    /// NotNullWhen(true) tells the null analysis that parent is non-null whenever this returns
    /// true.
    /// </summary>
    private static bool IsValidComponent
        ([NotNullWhen(true)] CandideHolderBase? parent, Guid citizenId)
    {
        if (parent == null)
        {
            WarningHelper.Warning($"{nameof(CitizenDraggableHolderContent)}: Parent is null");
            return false;
        }
        
        return true;
    }

    public string GetStackInfo()
    {
        return "";
    }
}
