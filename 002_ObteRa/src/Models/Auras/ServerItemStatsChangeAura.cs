using Shared.Aura;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Helpers;
using Shared.Models.Auras;
using Shared.Models.Items;
using Shared.Models.Stats;

namespace ObteRa.Models.Auras;

/// <summary>
/// An item aura on the server: applied to an item's own copy of its data, it adds the aura's
/// stat bonuses and entity auras to the equipment and shifts its tier.
/// </summary>
public class ServerItemStatsChangeAura(ItemAura info) : AbstractAura<ItemData>(new ItemStatsChangeAuraState(info, (ItemStatsChangeAuraArgs)info.GetStateArgs()))
{
    private ItemStatsChangeAuraArgs Args => (ItemStatsChangeAuraArgs)BaseState.CurrentArgs;

    protected override void SetVisuals(ItemData target, bool firstApply)
    {
    }

    protected override void ApplyEffect(ItemData target, bool firstApply)
    {
        target.Tier += Args.TierModifier;
        if (target.Equippable == null)
        {
            return;
        }

        target.Equippable.StatBonuses ??= new Dictionary<string, StatModificationData>();
        StatsHelper.MergeStatModifications(target.Equippable.StatBonuses, Args.StatsToAdd);
        if (Args.AurasToAdd is { Length: > 0 } auras)
        {
            target.Equippable.ExtraEntityAuraIds = [..target.Equippable.ExtraEntityAuraIds ?? [], ..auras];
        }
    }

    /// <summary>
    /// The item's data is made anew from its definition each time its stats are calculated.
    /// </summary>
    public override void RemoveEffect(ItemData target)
    {
    }
}
