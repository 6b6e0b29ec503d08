using Shared.Aura;
using Shared.Models.Auras;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.Entities.Auras;

/// <summary>
/// Carries only the shared visuals; applying and removing change nothing on the target.
/// </summary>
public class ControlPotmenAura(EntityAuraInfo info, ApplyAuraContext context) : ClientEntityAuraBase(info, context, info.GetStateArgs.Invoke(context))
{
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {

    }
}
