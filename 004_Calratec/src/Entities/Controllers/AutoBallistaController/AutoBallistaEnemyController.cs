/*
 * Client controller for an enemy auto ballista. After the shared base setup, and only when the
 * "requires_construction" parameter is true, it derives State from the current and required
 * construction progress. It then plays the matching build or idle animation and switches to the
 * skin at index 4 of the shared skin table; otherwise it starts idle and empty.
 */
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.ControllerSets.AutoBallista;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;

namespace Calratec.Entities.Controllers.AutoBallistaController;

public class AutoBallistaEnemyController : AutoBallistaControllerBase
{
    public override void EntityInitialize()
    {
        base.EntityInitialize();

        if (Parameters.GetBool("requires_construction"))
        {
            var requiredProgress = Parameters.GetFloat("required_construction_progress");
            var currentProgress = Parameters.GetFloat("current_construction_progress");

            State = ServerAutoBallistaEnemyController.GetConstructionState(currentProgress, requiredProgress);
            
            // A state other than 3, 4 or 0 sets no animation here and leaves the "idle_empty"
            // state the base already set.
            switch (State)
            {
                case 3:
                    AnimationStateMachine.SetState("build_start");
                    break;
                case 4:
                    AnimationStateMachine.SetState("build_mid");
                    break;
                case 0:
                    AnimationStateMachine.SetState("idle_empty");
                    break;
            }
            
            // This replaces the skin the base picked from "scorpio_level", but only for ballistas
            // under construction.
            AnimationStateMachine.Skins = GetSkin(4);
            return;
        }

        AnimationStateMachine.SetState("idle_empty");
    }
}
