/*
 * Client-side stats aura that adds the args' stats, scaled by stack amount under one per-instance
 * modifier id, to entities that belong to a player and pass the requirement check. A true result
 * from CheckRequirement means the aura is blocked: ApplyEffect and OnArgsUpdated then add nothing,
 * and IsImmune reports immune. RemoveEffect changes nothing.
 */
using System;
using Calratec.Multiplayer;
using ObteRa.Models.Auras;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Models.Auras;
using Shared.Models.Stats;

namespace Calratec.Entities.Auras;

public class FlagBasedStatsChangeAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null)
    : EntityAuraBase(info, context, new FlagBasedStatsChangeAuraState(info, AuraArgsHelper.GetArgs<FlagBasedStatsChangeAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context))))
{
    private readonly Guid _statModifierId = Guid.NewGuid();
    
    private FlagBasedStatsChangeAuraArgs Args => (FlagBasedStatsChangeAuraArgs)BaseState.CurrentArgs;

    private FlagBasedStatsChangeAuraState State => (FlagBasedStatsChangeAuraState)BaseState;
    
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        if (CheckRequirement(target, Args))
        {
           return; 
        }
        
        target.Stats.AddAuraStats(_statModifierId, Args.StatsToAdd, State.StackAmount);
    }

    protected override void OnArgsUpdated(EntityWrapper target)
    {
        if (CheckRequirement(target, Args))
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
        return CheckRequirement(target, Args);
    }

    /// <summary>
    /// Entities that PlayerManager cannot map to a player are blocked outright. For the rest, the
    /// decision is delegated to ServerFlagBasedStatsChangeAura.CheckRequirement with that player's
    /// Character.
    /// </summary>
    private static bool CheckRequirement(EntityWrapper target, FlagBasedStatsChangeAuraArgs args)
    {
        if (PlayerManager.TryGetPlayerFromEntity(target, out var clientPlayer) is false)
        {
            return true;
        }
        
        return ServerFlagBasedStatsChangeAura.CheckRequirement(target, args, clientPlayer.Character);
    }
}
