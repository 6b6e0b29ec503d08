using Calratec.Entities.Auras;
using ImGuiNET;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Auras;
using System.Diagnostics.CodeAnalysis;

namespace Calratec.Data;

public partial class ClientDataSetup
{
    /// <summary>
    /// Builds the client's table of entity aura types, one entry per text key, each pairing the key
    /// with a factory that creates the aura from its info, apply context and optional override
    /// state.
    /// </summary>
    private static List<EntityAuraTypeData> SetupEntityAuraTypes()
    {
        List<EntityAuraTypeData> entityAuraTypes = [];
        // Every factory must accept all three arguments even when its aura ignores some, so each
        // entry fits one shared delegate shape.
        void AddAuraType(string key, Func<EntityAuraInfo, ApplyAuraContext, AbstractAuraArgs?, AbstractAura<EntityWrapper>> create)
        {
            entityAuraTypes.Add(new EntityAuraTypeData { Id = key, CreateAuraAction = create });
        }
        // Every aura takes the info and the apply context; some (damage over time, stats changes,
        // stun, root ...) also take the override state.
        AddAuraType("auratype:damage_over_time", (info, context, overrideState) => new DamageOverTimeAura(info, context, overrideState));
        AddAuraType("auratype:ignore_collisions", (info, context, overrideState) => new IgnoreCollisionsAura(new IgnoreCollisionsAuraState(info, AuraArgsHelper.GetArgs<IgnoreCollisionsAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context)))));
        AddAuraType("auratype:do_not_generate_threat", (info, context, overrideState) => new DoNotGenerateThreatAura(info, context));
        AddAuraType("auratype:simple_aura", (info, context, overrideState) => new SimpleAura(info, context, overrideState));
        AddAuraType("auratype:enraged", (info, context, overrideState) => new EnragedAura(info, context));
        AddAuraType("auratype:elite", (info, context, overrideState) => new EliteAura(info, context));
        AddAuraType("auratype:stats_change", (info, context, overrideState) => new StatsChangeAura(info, context, overrideState));
        AddAuraType("auratype:base_stats", (info, context, overrideState) => new BaseStatAura(info, context));
        AddAuraType("auratype:flag_based_stats_change", (info, context, overrideState) => new FlagBasedStatsChangeAura(info, context, overrideState));
        AddAuraType("auratype:onhitcastspell", (info, context, overrideState) => new HitCastSpellAura(info, context));
        AddAuraType("auratype:healing_over_time", (info, context, overrideState) => new HealingOverTimeAura(info, context));
        AddAuraType("auratype:stun", (info, context, overrideState) => new StunAura(info, context, overrideState));
        AddAuraType("auratype:petrified", (info, context, overrideState) => new PetrifiedAura(info, context, overrideState));
        AddAuraType("auratype:root", (info, context, overrideState) => new RootAura(info, context, overrideState));
        // Keys are plain strings and nothing here checks for duplicates, so adding a key that
        // already exists yields two entries with the same key.
        AddAuraType("auratype:set:character:flag", (info, context, overrideState) => new SetCharacterFlagAura(info, context, overrideState));
        AddAuraType("auratype:loot", (info, context, overrideState) => new LootAura(new LootAuraState(info, AuraArgsHelper.GetArgs<LootAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context)))));
        AddAuraType("auratype:control_potmen", (info, context, overrideState) => new ControlPotmenAura(info, context));
        AddAuraType("auratype:control_vultures", (info, context, overrideState) => new ControlVulturesAura(info, context));
        // Entries are returned in the order they were added.
        return entityAuraTypes;
    }
}
