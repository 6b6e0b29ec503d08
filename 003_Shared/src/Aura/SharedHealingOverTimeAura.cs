using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Models.Auras;

namespace Shared.Aura;

/// <summary>
/// Healing over time, on the client and on the server alike: each time its timer runs out the
/// target is healed by the tick's healing and the timer starts again. The server's entities'
/// health goes to the players with their updates; a player's own client heals its body alike and
/// its updates carry that health. overrideState, when given, takes the place of the args built from
/// the context.
/// </summary>
public class SharedHealingOverTimeAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null)
    : EntityAuraBase(info, context, new HealingOverTimeAuraState(info, AuraArgsHelper.GetArgs<HealingOverTimeAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context))))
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
        
        Healed(target, target.Heal(Args.HealingPerTick));
    }

    /// <summary>
    /// What the side that shows the heal does with a tick's healing.
    /// </summary>
    protected virtual void Healed(EntityWrapper target, float healed)
    {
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
