/*
 * Each update, shows frame 1 on the nest while any active boss fight has the id boss:minervas_owl,
 * and frame 0 otherwise.
 */
using Calratec.GameModels;
using ObteRa.Models.Boss;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Entities.Controllers.MinervasOwlBossController;

public class OwlBossNestController : Shared.Entity.Base.AbstractController
{
    public override void EntityInitialize()
    {
    }

    public override void Update(GameTime gameTime)
    {
        // Resetting every tick makes the nest return to frame 0 as soon as no matching fight is
        // active.
        Entity.Frame = 0;
        foreach (var bossFight in GameState.ActiveBossFights.Values)
        {
            if (bossFight.BossId != "boss:minervas_owl")
                continue;
            
            Entity.Frame = 1;
            break;
        }
    }
}
