/*
 * Petrify aura that stuns the target for the args' Duration on apply and again whenever the args
 * update, always passing true as the second Stun argument. While the aura is active, every update
 * sets the target's FlashColor to grey after the base update runs. Removal sets the same grey with
 * its fourth component at 0.
 */
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Models.Auras;
using Shared.Entity;

namespace Shared.Aura;

public class PetrifiedAura : EntityAuraBase
{
    public PetrifiedAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null) : base(
        info, context,
        new PetrifiedAuraState(info,
            AuraArgsHelper.GetArgs<PetrifiedAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context))))
    {
    }

    private PetrifiedAuraArgs Args => (PetrifiedAuraArgs)BaseState.CurrentArgs;

    private PetrifiedAuraState State => (PetrifiedAuraState)BaseState;


    protected override void OnArgsUpdated(EntityWrapper target)
    {
        target.Stun(Args.Duration, true);
    }

    public override void Update(EntityWrapper target, float dt)
    {
        base.Update(target, dt);
        // Because this is written every frame, any other value written to FlashColor is replaced
        // while the aura lasts.
        target.FlashColor = new Vector4(0.5f, 0.5f, 0.5f, 0.85f);
    }

    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        target.Stun(Args.Duration, true);
    }

    public override void RemoveEffect(EntityWrapper target)
    {
        target.FlashColor = new Vector4(0.5f, 0.5f, 0.5f, 0f);
    }
}
