/*
 * Interacting with this furniture gives the entity to LightModeManager and switches the game into
 * that mode.
 */
using Calratec.Entities.Controllers.Other;
using Calratec.PlayerMode.Construction;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Legacy;

public class LightbenchController : InteractableFurnitureController
{

    public override void OnInteract(EntityWrapper otherEntity)
    {
        LightModeManager.Instance.TargetEntity = Entity;
        Globals.Game.SetModeManager(LightModeManager.Instance);
    }
}
