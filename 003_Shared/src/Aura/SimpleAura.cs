/*
 * Aura with no effect of its own. It builds a plain AuraBaseState from the override or
 * GetStateArgs args, plus the info's ids, triggers, stack limit, status type and its
 * remove-if-no-owner and do-not-save options.
 */
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Models.Auras;

namespace Shared.Aura;

public class SimpleAura : EntityAuraBase
{
    public SimpleAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null) : base(info, context, new AuraBaseState(AuraArgsHelper.GetArgs<SimpleAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context)), info.Id, info.AuraTypeId, info.InstanceTypeId, info.AuraTriggers, maxStack: info.StackableAmount, auraStatusTypeId: info.AuraStatusTypeId, removeIfNoOwner: info.RemoveIfNoOwner, doNotSave: info.DoNotSave))
    {
    }

    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
    }

    public override void RemoveEffect(EntityWrapper target)
    {
    }
}
