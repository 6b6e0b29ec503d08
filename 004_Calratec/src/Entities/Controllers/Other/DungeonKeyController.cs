/*
 * Plays the key pick-up sound whenever the entity is picked up, then runs the base pick-up
 * handling.
 */
using Calratec.Sound;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class DungeonKeyController : AbstractController
{
    public override void EntityInitialize()
    {
    }

    public override void OnPickingUp(EntityWrapper liftingEntity)
    {
        Entity.EmitSoundOneShot("event:/player/interact/pick_up_key");
        base.OnPickingUp(liftingEntity);
    }
}
