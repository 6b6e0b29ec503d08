/*
 * Interacting with this furniture switches the game's mode manager to the shared cinematic camera
 * mode instance.
 */
using Calratec.Entities.Controllers;
using Calratec.PlayerMode.Recording;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Other;

public class CameraBenchController: InteractableFurnitureController
{
    public override void OnInteract(EntityWrapper otherEntity)
    {
        Globals.Game.SetModeManager(CinematicCameraModeManager.Instance);
    }
}
