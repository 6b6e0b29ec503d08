/*
 * Adds the args' stats to an entity that has a Stats component, passing the current stack amount,
 * under one modifier id created per aura instance. OnArgsUpdated repeats the same call, so updated
 * args are pushed again with the current StackAmount and the same id. Entities lacking Stats are
 * immune, and RemoveEffect changes nothing here.
 */
using System;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Auras;
using Shared.Models.Stats;

namespace Shared.Aura;

public class StatsChangeAura : EntityAuraBase
{
    /// <summary>
    /// Generated once per instance, so every AddAuraStats call from this aura uses the same key.
    /// </summary>
    private readonly Guid _statModifierId = Guid.NewGuid();
    
    public StatsChangeAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null) : base(info, context, new StatsChangeAuraState(info, AuraArgsHelper.GetArgs<StatsChangeAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context))))
    {
    }
    
    private StatsChangeAuraArgs Args => (StatsChangeAuraArgs)BaseState.CurrentArgs;

    private StatsChangeAuraState State => (StatsChangeAuraState)BaseState;
    
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        if (!target.MaskRef.HasFlag(Component.Stats))
        {
           return; 
        }
        
        target.Stats.AddAuraStats(_statModifierId, Args.StatsToAdd, State.StackAmount);
    }

    protected override void OnArgsUpdated(EntityWrapper target)
    {
        if (!target.MaskRef.HasFlag(Component.Stats))
        {
           return; 
        }
        
        target.Stats.AddAuraStats(_statModifierId, Args.StatsToAdd, State.StackAmount);
    }

    public override void RemoveEffect(EntityWrapper target)
    {
    }

    public override bool IsImmune(EntityWrapper target)
    {
        return !target.MaskRef.HasFlag(Component.Stats);
    }
}
