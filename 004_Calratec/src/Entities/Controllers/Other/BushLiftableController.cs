/*
 * Adds lifting behaviour on top of the bush controller. Odd texture frames are moved down to the
 * even one below when the bush starts above the floor or is attached to a carrier. Pickup and
 * damage spawn their own particles, and damage particles are pushed along the hit's violence
 * direction. Killing the bush, or removing it as a duplicate on load, plays a shrubbery impact
 * sound instead of the base particle burst.
 */
using DorleZa.Shared.Helpers;
using Calratec.Combat;
using Calratec.Graphics;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class BushLiftableController : BushController
{
    public override void EntityInitialize()
    {
        base.EntityInitialize();

        // For example, frame 5 becomes 4. Even frames are left as they are.
        if (Entity.HeightFromFloor > 0.5f && Entity.Frame % 2 != 0)
        {
            Entity.Frame -= 1;
        }
    }

    public override void OnPickingUp(EntityWrapper liftingEntity)
    {
        SpawnParticles(Entity.Position, 15, 30, 1);
    }

    public override void OnAttached(EntityWrapper carrierEntity)
    {
        if (Entity.Frame % 2 != 0)
        {
            Entity.Frame -= 1;
        }
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        var violenceVector = damageResult.GetViolenceVector(1);
        
        // This replaces the base handler, so particles appear on every call with no 0.2 s
        // throttle. The hit direction is scaled by violence percentage times 24 for the particle
        // base velocity.
        SpawnParticles(Entity.Position, 50, 65, 3, baseVelocity: violenceVector.Direction * violenceVector.ViolencePercentage * 24);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/hits/impact/impact_shrubbery", 1, 2);
        
        // No particles are spawned on kill here. The return value reports that a custom sound was
        // already played.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        if (entityRemoveInfo.RemoveType == EntityRemoveType.DuplicateOnLoad)
        {
            Entity.EmitSoundOneShot("event:/hits/impact/impact_shrubbery", 1, 2);
            // The particles take the direction of the bush's current velocity, scaled to 24.
            SpawnParticles(Entity.Position, 50, 65, 3, baseVelocity: Entity.Velocity.NormalizeReturnSafe() * 24);
        }

        base.OnRemove(entityRemoveInfo);
    }
}
