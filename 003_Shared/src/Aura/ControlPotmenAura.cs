/*
 * Aura type whose apply and remove hooks change nothing on the target; its state args come
 * straight from the info's GetStateArgs callback.
 */
using Shared.Models.Auras;
using Shared.Entity;
using Shared.Entity.Components;

namespace Shared.Aura;

public class ControlPotmenAura(EntityAuraInfo info, ApplyAuraContext context) : EntityAuraBase(info, context, info.GetStateArgs.Invoke(context))
{
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {

    }
}
