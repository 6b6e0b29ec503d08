/*
 * Aura type with no effect of its own: apply and remove leave the target unchanged, and its args
 * come from GetStateArgs.
 */
using Shared.Models.Auras;
using Shared.Entity;

namespace Shared.Aura;

public class DoNotGenerateThreatAura(EntityAuraInfo info, ApplyAuraContext context) : EntityAuraBase(info, context, info.GetStateArgs.Invoke(context))
{
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        
    }

    public override void RemoveEffect(EntityWrapper target)
    {
    }
}
