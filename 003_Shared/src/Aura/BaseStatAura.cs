/*
 * Sets an entity's base stats from the aura's args when the aura is applied, provided the entity
 * has a Stats component. Entities without one count as immune and are skipped in ApplyEffect too.
 * The aura has no visuals, and removing it leaves the stats as they were set.
 */
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Constants;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Auras;

namespace Shared.Aura;

public class BaseStatAura(EntityAuraInfo info, ApplyAuraContext context)
    : AbstractAura<EntityWrapper>(info, context, info.GetStateArgs.Invoke(context))
{
    /// <summary>
    /// A hard cast of the current state args, so args of any other type throw InvalidCastException
    /// on access.
    /// </summary>
    private BaseStatsAuraArgs Args => (BaseStatsAuraArgs)BaseState.CurrentArgs;

    protected override void SetVisuals(EntityWrapper target, bool firstApply)
    {
    }

    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        if (!target.MaskRef.HasFlag(Component.Stats))
        {
            return;
        }

        target.Stats.SetBaseStats(Args.BaseStats);
    }

    public override void RemoveEffect(EntityWrapper target)
    {
    }

    public override bool IsImmune(EntityWrapper target)
    {
        return !target.MaskRef.HasFlag(Component.Stats);
    }
}
