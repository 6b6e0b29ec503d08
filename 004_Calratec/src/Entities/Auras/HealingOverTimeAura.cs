using System;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Combat;
using Shared.Entity;
using Shared.Models.Auras;

namespace Calratec.Entities.Auras;

public class HealingOverTimeAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null)
    : EntityAuraBase(info, context,
        new HealingOverTimeAuraState(info, AuraArgsHelper.GetArgs<HealingOverTimeAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context))))
{
    public HealingOverTimeAuraArgs Args => (HealingOverTimeAuraArgs)BaseState.CurrentArgs;

    public HealingOverTimeAuraState State => (HealingOverTimeAuraState)BaseState;
    
    /// <summary>
    /// The tick is checked before the base update, so the heal lands in the same frame the timer
    /// runs out.
    /// </summary>
    public override void Update(EntityWrapper target, float dt)
    {
        State.HealingTimer -= dt;
        if (State.HealingTimer <= 0)
        {
            HealTarget(target);
        }
        
        base.Update(target, dt);
    }
    
    private void HealTarget(EntityWrapper target)
    {
        // Adds to the timer instead of resetting it, so leftover time carries over; e.g. -0.1 plus
        // 1 gives 0.9.
        State.HealingTimer += Args.TimeBetweenTicks;
        if (target is null)
        {
            return;
        }

        if (target.Removed)
        {
            return;
        }
        
        // Rounded before display, so a heal under 0.5 counts as below 1 and shows no text.
        var healed = MathF.Round(target.Heal(Args.HealingPerTick));

        if (healed < 1 || Args.HiddenHealing)
        {
            return;
        }
        
        // Floating text and the health bar change show only for the local player.
        if (!PlayerHelper.IsLocalPlayer(target))
        {
            return;
        }
        
        FloatingTextSystem.AddNewHealText(healed, target);

        if (healed > 0)
        {
            Globals.Game.Healthbar.Healed(healed);
        }
    }
    
    
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
    }

    public override void RemoveEffect(EntityWrapper target)
    {
        // Grants a final tick if removal comes within the last 20% of an interval; e.g. 0.1 left
        // on a 1-second tick heals once more.
        if (State.HealingTimer < Args.TimeBetweenTicks * 0.2f)
        {
            HealTarget(target);
        }
    }
}
