/*
 * Stuns the target for the args' Duration on apply and again on args updates, passing
 * IgnoreResistances through. When PlayVfx is set, its visuals add a looping stun effect of the
 * same duration on top of the base visuals.
 */
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Models.Auras;
using Shared.Entity;

namespace Shared.Aura;

public class StunAura : EntityAuraBase
{
    public StunAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null) : base(
        info, context,
        new StunAuraState(info, AuraArgsHelper.GetArgs<StunAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context))))
    {
    }

    private StunAuraArgs Args => (StunAuraArgs)BaseState.CurrentArgs;

    private StunAuraState State => (StunAuraState)BaseState;
    
    
    protected override void OnArgsUpdated(EntityWrapper target)
    {
        target.Stun(Args.Duration, Args.IgnoreResistances);
    }

    protected override void SetVisuals(EntityWrapper target, bool firstApply)
    {
        base.SetVisuals(target, firstApply);
        
        if (!Args.PlayVfx)
        {
            return;
        }
        
        // The effect sits above the entity with a y offset of -(CollisionHeight - 6); for example,
        // a height of 30 gives -24. It is skipped when Visuals is null and is named after the
        // entity's Eid.
        Visuals?.PlayLoopingVfx("vfx:stun", target, new(0, -(target.CollisionHeight - 6), 0), $"stun{target.Eid}", Args.Duration);
    }

    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        target.Stun(Args.Duration, Args.IgnoreResistances);
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {
    }
}
