/*
 * An interaction area that opens the town window for the town of the building being updated when
 * this entity was initialized. Interaction is offered only within 20 units.
 */
using System;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other;

public class TownCoreInteractionAreaController : AbstractController
{
    private Guid? _townId = null;
    
    public override void EntityInitialize()
    {
        // If no building is in TempState at initialization, _townId stays null and OnInteract only
        // logs a warning.
        if (GameModels.TempState.CurrentlyUpdatingBuilding == null) return;
        _townId = GameModels.TempState.CurrentlyUpdatingBuilding.Model.TownId;
    }
    
    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        // Beyond 20 units of distance, no interaction is offered.
        if (World.WorldHandler.GetDistance(otherEntity, Entity) > 20) return null;
        return base.GetInteraction(otherEntity);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (!_townId.HasValue)
        {
            WarningHelper.Warning("Town ID is not set");
            return;
        }
        CandideUI.PlayerUi.ShowTownWindow(_townId.Value, Entity, 24f);
    }
}
