/*
 * Enrage aura that can recolor its target and adds a MeleeDamage multiplier keyed by a
 * per-instance id. The multiplier is copied from the args into _damageMultiplier only in
 * OnArgsUpdated, so ApplyEffect uses whatever value that field holds at that moment. Removal
 * restores the color saved in the state and does not touch the stat entry.
 */
using System;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Models.Auras;
using Shared.Models.Stats;

namespace Shared.Aura;

public class EnragedAura(EntityAuraInfo info, ApplyAuraContext context) : EntityAuraBase(info, context, new EnragedAuraState(info, AuraArgsHelper.GetArgs<EnragedAuraArgs>(info.GetStateArgs.Invoke(context))))
{
    private readonly Guid _statModifierGuid = Guid.NewGuid();
    private float _damageMultiplier;
            
    private EnragedAuraArgs Args => (EnragedAuraArgs)BaseState.CurrentArgs;
    
    private EnragedAuraState State => (EnragedAuraState)BaseState;
    
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        if (Args.Color is not null)
        {
            // The old color is saved before it is overwritten, so RemoveEffect can restore it.
            State.OldColor = target.Color;
            target.Color = Args.Color.Value;
        }

        target.Stats.AddAuraStats(_statModifierGuid, new()
        {
            {
                "MeleeDamage", new StatModificationData()
                {
                    Multiplier = _damageMultiplier
                }
            }
        });
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {
        if (Args.Color is not null)
        {
            target.Color = State.OldColor;
        }
    }

    protected override void OnArgsUpdated(EntityWrapper target)
    {
        // Restores the old color first, then stores the new multiplier and calls SetVisuals
        // without the first-apply flag.
        RemoveEffect(target);
        _damageMultiplier = Args.Multiplier;
        SetVisuals(target, false);
    }
}
