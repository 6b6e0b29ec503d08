/*
 * Interaction area that opens the job window for one citizen slot of a building. Update resolves
 * the slot by index from the building currently being updated, stores the slot's id and the
 * building offset, and toggles the Interaction flag. GetInteraction and OnInteract look the slot
 * up again by id. They require the slot to have a job. GetInteraction also requires the other
 * entity to stand inside the entity's bounding box shifted by the building offset.
 */
using ObteRa.Models;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Interaction;
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;
using ObteRa.Entities.Controllers;
using Calratec.CalratecUI;
using Calratec.GameModels;
using DorleZa.Shared.Attributes;
using Shared.Entity;
using System;
using System.Diagnostics.CodeAnalysis;
using Calratec.GameModels.Models.Citizens;
using DorleZa.Shared.Helpers;
using Calratec.CandideUI;
using EntityComponents = Shared.Entity.Components.Component;
namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("target_citizen_slot_index", 0)]
public class JobInteractionAreaController : AbstractController
{
    /// <summary>
    /// Index into the building's CitizenSlots. It must be between 0 and Count - 1, and each Update
    /// with it out of range logs a warning.
    /// </summary>
    private int _targetCitizenSlotIndex;

    /// <summary>
    /// Null when the last Update could not resolve the slot, which makes both interaction methods
    /// do nothing.
    /// </summary>
    private Guid? _citizenSlotId;

    public override void EntityInitialize()
    {
        _targetCitizenSlotIndex = Parameters.GetInt("target_citizen_slot_index");
    }

    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        if (_citizenSlotId is null) return null;
        if (!GameState.TryGetCitizenSlot(_citizenSlotId.Value, out var citizenSlot))
            return null;
        if (citizenSlot.AssociatedJobId is null) return null;
        // The box is placed at the entity's 2D position plus the building offset in screen space.
        // The other entity's 2D position must lie inside it.
        if (!Entity.Shape.GetBoundingBoxRectangle(Entity.Position2 + _buildingOffset.ToScreenSpace()).Contains(otherEntity.Position2))
            return null;
        return base.GetInteraction(otherEntity);
    }

    /// <summary>
    /// Written only when a slot is resolved. Until then it stays zero.
    /// </summary>
    private Vector3 _buildingOffset = Vector3.Zero;
    
    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (_citizenSlotId is null) return;
        if (!GameState.TryGetCitizenSlot(_citizenSlotId.Value, out var citizenSlot))
            return;
        if (citizenSlot.AssociatedJobId is null)
        {
            DorleZa.Shared.Helpers.WarningHelper.Warning("Citizen slot doesn't have a job ID");
            return;
        }
        var rect = Entity.Shape.GetBoundingBoxRectangle(Entity.Position2 + _buildingOffset.ToScreenSpace());
        // The rectangle is grown by 4 on each side before being passed to the job window.
        rect.Inflate(4f, 4f);
        PlayerUi.ShowJobWindow(
            citizenSlot.AssociatedJobId.Value, 
            rect, 
            citizenSlot.BuildingId);
    }

    /// <summary>
    /// Succeeds only while a building is being updated. For example, with 3 slots, index 3 or -1
    /// warns and fails. On success it also records that building's offset.
    /// </summary>
    private bool TryGetCitizenSlot([MaybeNullWhen(false)] out CitizenSlot citizenSlot)
    {
        if (TempState.CurrentlyUpdatingBuilding is null)
        {
            citizenSlot = null;
            return false;
        }

        if (_targetCitizenSlotIndex >= TempState.CurrentlyUpdatingBuilding.CitizenSlots.Count || _targetCitizenSlotIndex < 0)
        {
            DorleZa.Shared.Helpers.WarningHelper.Warning("Tried to get slot index for interaction but slot index was out of range.");
            citizenSlot = null;
            return false;
        }
        
        citizenSlot = TempState.CurrentlyUpdatingBuilding.CitizenSlots[_targetCitizenSlotIndex];
        _buildingOffset = TempState.CurrentlyUpdatingBuildingOffset;
        return true;
    }
    
    public override void Update(GameTime gameTime)
    {
        // With no world loaded, the flag and the slot id keep their previous values.
        if (GameState.CurrentWorld is null) return;
        if (!TryGetCitizenSlot(out var citizenSlot))
        {
            Entity.RemoveFlag(EntityComponents.Interaction);
            _citizenSlotId = null;
            return;
        }
        Entity.SetFlag(EntityComponents.Interaction);
        _citizenSlotId = citizenSlot.Id;
    }
}
