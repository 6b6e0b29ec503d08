using Shared.Aura;
using Shared.Models.Auras;
using Shared.Entity;

namespace Calratec.Entities.Auras;

/// <summary>
/// Only shows the visuals; applying and removing leave the target unchanged.
/// </summary>
public class DoNotGenerateThreatAura(EntityAuraInfo info, ApplyAuraContext context) : ClientEntityAuraBase(info, context, info.GetStateArgs.Invoke(context))
{
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        
    }

    public override void RemoveEffect(EntityWrapper target)
    {
    }
}
