using Calratec.GameModels;
using Calratec.Graphics.VFX;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Models.Auras;
using Shared.Entity;

namespace Calratec.Entities.Auras;

public class StunAura : ClientEntityAuraBase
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

    /// <summary>
    /// The looping VFX keys on the entity id and runs for the aura's duration.
    /// </summary>
    protected override void SetVisuals(EntityWrapper target, bool firstApply)
    {
        base.SetVisuals(target, firstApply);
        
        if (!Args.PlayVfx)
        {
            return;
        }
        
        var spacAnimationData = Database.VfxSpacAnimationDataBase.GetAnimation("vfx:stun");
        var renderingArgs = spacAnimationData.SpacRenderingArgs;
        // Puts the effect above the head: CollisionHeight less 6, negated, so a height of 30 gives
        // a y offset of -24.
        renderingArgs.Offset = new(0, -(target.CollisionHeight - 6), 0);
        VfxPlayer.PlayLoopingSpacAnimation(spacAnimationData, target, renderingArgs, $"stun{target.Eid}", Args.Duration);
    }

    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        target.Stun(Args.Duration, Args.IgnoreResistances);
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {
    }
}
