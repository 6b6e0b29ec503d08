/*
 * Aura type with empty apply and remove hooks, so applying it changes nothing here; its state
 * comes from the info's GetStateArgs callback.
 */
using Shared.Models.Auras;
using Shared.Entity;
using Shared.Entity.Components;

namespace Shared.Aura;

public class ControlVulturesAura(EntityAuraInfo info, ApplyAuraContext context) : EntityAuraBase(info, context, info.GetStateArgs.Invoke(context))
{
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {

    }
}
