using Shared.Aura;
using Shared.Models.Auras;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.Entities.Auras;

/// <summary>
/// Has no effect of its own on the target; only the display-based visuals from the base class run.
/// </summary>
public class ControlVulturesAura(EntityAuraInfo info, ApplyAuraContext context) : ClientEntityAuraBase(info, context, info.GetStateArgs.Invoke(context))
{
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {

    }
}
