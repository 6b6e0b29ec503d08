using Calratec.Entities.Auras;
using ImGuiNET;
using Shared.Aura;
using Shared.Aura.Args;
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
        // Some auras (damage over time, threat, stats changes) take the apply context; others drop
        // it and receive only the info and override state.
        AddAuraType("auratype:damage_over_time", (info, context, overrideState) => new DamageOverTimeAura(info, context, overrideState));
        AddAuraType("auratype:ignore_collisions", (info, context, overrideState) => new IgnoreCollisionsAura(info, overrideState));
        AddAuraType("auratype:do_not_generate_threat", (info, context, overrideState) => new DoNotGenerateThreatAura(info, context, overrideState));
        AddAuraType("auratype:simple_aura", (info, context, overrideState) => new SimpleAura(info, context, overrideState));
        AddAuraType("auratype:enraged", (info, context, overrideState) => new EnragedAura(info, overrideState));
        AddAuraType("auratype:elite", (info, context, overrideState) => new EliteAura(info, overrideState));
        AddAuraType("auratype:stats_change", (info, context, overrideState) => new StatsChangeAura(info, context, overrideState));
        AddAuraType("auratype:base_stats", (info, context, overrideState) => new BaseStatAura(info, overrideState));
        AddAuraType("auratype:flag_based_stats_change", (info, context, overrideState) => new FlagBasedStatsChangeAura(info, context, overrideState));
        AddAuraType("auratype:onhitcastspell", (info, context, overrideState) => new HitCastSpellAura(info, overrideState));
        AddAuraType("auratype:healing_over_time", (info, context, overrideState) => new HealingOverTimeAura(info, overrideState));
        AddAuraType("auratype:stun", (info, context, overrideState) => new StunAura(info, overrideState));
        AddAuraType("auratype:petrified", (info, context, overrideState) => new PetrifiedAura(info, overrideState));
        AddAuraType("auratype:root", (info, context, overrideState) => new RootAura(info, overrideState));
        // Keys are plain strings and nothing here checks for duplicates, so adding a key that
        // already exists yields two entries with the same key.
        AddAuraType("auratype:set:character:flag", (info, context, overrideState) => new SetCharacterFlagAura(info, overrideState));
        AddAuraType("auratype:loot", (info, context, overrideState) => new LootAura(info, overrideState));
        AddAuraType("auratype:control_potmen", (info, context, overrideState) => new ControlPotmenAura(info, overrideState));
        AddAuraType("auratype:control_vultures", (info, context, overrideState) => new ControlVulturesAura(info, overrideState));
        // Entries are returned in the order they were added.
        return entityAuraTypes;
    }
}
