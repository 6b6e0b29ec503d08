using Shared.Aura;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Models.Auras;

namespace ObteRa.Models.Auras;

/// <summary>
/// Healing over time on the server, as the client's HealingOverTimeAura heals: each time its timer
/// runs out the target is healed by the tick's healing and the timer starts again, with a last
/// tick where the aura ends within the last fifth of a tick. The server's entities' health goes
/// to the players with their updates; a player's own client heals its body alike and its updates
/// carry that health.
/// </summary>
public class ServerHealingOverTimeAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null)
    : EntityAuraBase(info, context, new HealingOverTimeAuraState(info, AuraArgsHelper.GetArgs<HealingOverTimeAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context))))
{
    public HealingOverTimeAuraArgs Args => (HealingOverTimeAuraArgs)BaseState.CurrentArgs;

    public HealingOverTimeAuraState State => (HealingOverTimeAuraState)BaseState;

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
        State.HealingTimer += Args.TimeBetweenTicks;
        if (target is { Removed: false })
        {
            target.Heal(Args.HealingPerTick);
        }
    }

    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
    }

    public override void RemoveEffect(EntityWrapper target)
    {
        if (State.HealingTimer < Args.TimeBetweenTicks * 0.2f)
        {
            HealTarget(target);
        }
    }
}
