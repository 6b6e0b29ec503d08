using System;
using Calratec.CandideUI;
using Calratec.GameModels;
using Calratec.UserSettings;
using Calratec.World;
using ObteRa.Entities.Controllers;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other;

/// <summary>
/// Controller for AltarInteractionArea entity. Handles showing AltarWindow when player interacts
/// with the altar building.
/// </summary>
public class AltarInteractionAreaController : AbstractController
{
    private Guid? _buildingId;

    public override void EntityInitialize()
    {
        // Store buildingId during initialization when it's set
        _buildingId = TempState.CurrentlyUpdatingBuilding?.Model.Id;
    }

    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        const float maxInteractionDistance = 20;

        var distance = WorldHandler.GetDistance(otherEntity, Entity);
        // Beyond 20 units no interaction is offered; the window itself allows up to 24 once open.
        if (distance > maxInteractionDistance)
        {
            return null;
        }

        return base.GetInteraction(otherEntity);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // SendInteract triggers sending an interact message to the server. The server then calls OnInteract.
        // client shows the altar window;
        if (_buildingId != null)
        {
            PlayerUi.ShowAltarWindow(Entity, _buildingId.Value, distance: 24);
        }
        else
        {
            DorleZa.Shared.Helpers.WarningHelper.Warning("Currently updating building in tempstate was null");
        }
    }
}
