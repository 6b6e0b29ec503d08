/*
 * A breakable whose kill emits "vulcan_released" and "blue_sparks6" particles at its position,
 * then returns whatever BreakableController.OnKilled decides.
 */
using Calratec.Database;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Models;
using ObteRa.Entities.ControllerSets.PuzzleMechanics;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.PuzzleMechanics;

public class VulcanPotController : BreakableController
{
    public override void EntityInitialize()
    {
        base.EntityInitialize();
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Particles are emitted before base.OnKilled runs.
        VfxPlayer.EmitParticles("vulcan_released", Entity.Position, 0.75f);
        VfxPlayer.EmitParticles("blue_sparks6", Entity.Position, 0.5f);
        return base.OnKilled(info);
    }
}
