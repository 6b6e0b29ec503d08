/*
 * Makes an entity an elite. On apply it can recolor the entity, saving the old color in the aura
 * state, and it adds the args' stats under a modifier id that is created once per aura instance.
 * Removal restores the saved color. Entities without a Stats component are skipped before any
 * change, so they also keep their color.
 */
using System;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Models.Auras;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Stats;

namespace Shared.Aura;

public class EliteAura(EntityAuraInfo info, ApplyAuraContext context)
    : EntityAuraBase(info, context, new EliteAuraState(info, AuraArgsHelper.GetArgs<EliteAuraArgs>(info.GetStateArgs.Invoke(context))))
{
    private readonly Guid _statModifierGuid = Guid.NewGuid();

    private EliteAuraArgs Args => (EliteAuraArgs)BaseState.CurrentArgs;

    private EliteAuraState State => (EliteAuraState)BaseState;
    
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        if (!target.MaskRef.HasFlag(Component.Stats))
        {
            return;
        }

        if (Args.Color is not null)
        {
            State.OldColor = target.Color;
            target.Color = Args.Color.Value;
        }

        switch (Args.EliteType)
        {
            case EliteType.Vanguard:
            case EliteType.Berserker:
            case EliteType.Stalwart:
            case EliteType.Spellbreaker:
                target.Stats.AddAuraStats(_statModifierGuid, Args.StatsToAdd, 1, false);
                break;
            // Any EliteType other than the four listed throws, and by then the color has already
            // been changed.
            default: throw new NotImplementedException("This Elite does not exist");
        }
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {
        if (Args.Color is not null)
        {
            target.Color = State.OldColor;
        }
    }
}
