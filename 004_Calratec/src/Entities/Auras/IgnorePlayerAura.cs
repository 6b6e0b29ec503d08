/*
 * Gives an entity the player collision group bit for as long as the aura lasts, and ends the aura
 * once the entity's ThrowerId becomes null. _reapplyPlayerCollision records whether this aura
 * added the bit, so removal clears only a bit it set itself. The aura has no visuals and ignores
 * args updates.
 */
using Microsoft.Xna.Framework;
using Shared.Aura;
using Component = Shared.Entity.Components.Component;
using Shared.Entity;
using Shared.Models.Auras;
using DorleZa.Shared.Collision;

namespace Calratec.Entities.Auras;

public class IgnorePlayerAura(EntityAuraInfo info, ApplyAuraContext context)
    : AbstractAura<EntityWrapper>(info, context, info.GetStateArgs.Invoke(context))
{
    private bool _reapplyPlayerCollision;

    protected override void SetVisuals(EntityWrapper target, bool firstApply)
    {
    }

    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        // The bit is tested in CollisionGroupMask but added through CollisionMaskRef, and
        // RemoveEffect also clears it through CollisionMaskRef.
        if ((target.CollisionGroupMask & CollisionMasks.PlayerCollisionGroup) == 0)
        {
            _reapplyPlayerCollision = true;
            target.CollisionMaskRef |= CollisionMasks.PlayerCollisionGroup;
        }
        else
        {
            _reapplyPlayerCollision = false;
        }
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {
        if (_reapplyPlayerCollision)
        {
            target.CollisionMaskRef &= ~CollisionMasks.PlayerCollisionGroup;
        }
    }

    protected override void OnArgsUpdated(EntityWrapper target)
    {
    }

    public override void Update(EntityWrapper target, float dt)
    {
        base.Update(target, dt);

        // ForceDone is set on the state on each update while ThrowerId is null, after the base
        // Update has already run.
        if (target.ThrowerId is null)
        {
            BaseState.ForceDone = true;
            return;
        }
    }
}
