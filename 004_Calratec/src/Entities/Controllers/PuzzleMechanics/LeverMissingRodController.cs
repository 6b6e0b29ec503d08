/*
 * Extends the gate lever so that interacting while it shows a missing rod (ShowMissing or
 * ShowMissingU) opens the "LeverWithMissingRod" dialogue from the interactables dialogue file.
 * That path returns early, skipping the normal interaction; other states fall through to the base
 * OnInteract.
 */
using Calratec.CandideUI;
using Calratec.GameModels.Managers;
using Calratec.Sound;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.PuzzleMechanics;

public class LeverMissingRodController : GateSwitchLeverController
{
    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (State is (int)LeverState.ShowMissing or (int)LeverState.ShowMissingU)
        {
            PlayerUi.ShowDialogueWindow(new CandideDialogueContext
                {
                    EntityId = Entity.Id,
                }, 
                "world/interactables/interactables", 
                Entity, 
                40, 
                "LeverWithMissingRod");
            return;
        }
        base.OnInteract(otherEntity);
    }
}
