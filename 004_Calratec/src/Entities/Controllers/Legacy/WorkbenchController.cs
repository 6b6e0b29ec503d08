/*
 * Interacting opens the workbench mode. The town closest to the bench's 2D position, or none, is
 * handed to the mode manager together with the bench, and then that mode becomes active.
 */
using Calratec.GameModels.Managers;
using Calratec.PlayerMode;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Legacy;
using BaseClass = Calratec.Entities.Controllers.Other.InteractableFurnitureController;
public class WorkbenchController : BaseClass
{
    public override void OnInteract(EntityWrapper otherEntity)
    {
        var town = TownsManager.GetClosestTown(Entity.Position2);
        BigModeManager.Instance.Town = town?.Model;
        BigModeManager.Instance.WorkbenchEntity = Entity;
        Globals.Game.SetModeManager(BigModeManager.Instance);
    }
}
