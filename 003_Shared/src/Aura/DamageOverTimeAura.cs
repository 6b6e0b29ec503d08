/*
 * Damage-over-time aura whose apply and remove hooks do nothing here; its shown logic is the
 * immunity test. The state is a DamageOverTimeAuraState built from override args when given,
 * otherwise from the info's GetStateArgs callback. IsImmune estimates the damage the aura would
 * deal over its whole life for each damage type and compares that with the target's resistance to
 * it.
 */
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Combat;
using Shared.Models.Auras;
using Shared.Entity;
using Shared.Entity.Components;

namespace Shared.Aura;

public class DamageOverTimeAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null)
    : EntityAuraBase(info, context, new DamageOverTimeAuraState(info, AuraArgsHelper.GetArgs<DamageOverTimeAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context))))
{
    public DamageOverTimeAuraArgs Args => (DamageOverTimeAuraArgs)BaseState.CurrentArgs;

    public DamageOverTimeAuraState State => (DamageOverTimeAuraState)BaseState;
    
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {

    }

    public override bool IsImmune(EntityWrapper target)
    {
        // A null target, missing per-tick damage or a target without Stats all count as not
        // immune.
        if (target is null)
        {
            return false;
        }
        
        if (Args.DamagePerTick is null)
        {
            return false;
        }

        if (target.Mask.HasFlags(Component.Stats) is false)
        {
            return false;
        }

        DamageTypesArray resistDamageTypes = new();
        // Total damage per type is per-tick damage times the tick count; for example, 10 fire per
        // tick with Duration 6 and TimeBetweenTicks 2 gives 10 × 3 = 30 fire.
        var damageTypesArray = Args.DamagePerTick * (Args.Duration / Args.TimeBetweenTicks);
        target.Stats.GetTotalResistance(damageTypesArray, ref resistDamageTypes);
        
        for (var i = 0; i < 9; i++)
        {
            // The target is immune when any one of the nine types has positive resistance at least
            // equal to that type's total. Resistance 30 against 30 fire is enough, but zero
            // resistance never is.
            if (resistDamageTypes[i] is > 0 && resistDamageTypes[i] >= damageTypesArray[i])
            {
                return true;
            }
        }

        return false;
    }
}
