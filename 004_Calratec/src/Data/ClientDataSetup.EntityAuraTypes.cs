using Calratec.Database;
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
            entityAuraTypes.Add(new EntityAuraTypeData { Id = key, CreateAuraAction = (info, context, overrideState) => WithVisuals(create(info, context, overrideState), info) });
        }
        // The aura types that the server builds alike come from the shared setup.
        Shared.Data.Auras.SharedDataSetup.AddEntityAuraTypes(AddAuraType);
        // Every aura takes the info and the apply context; some (damage over time, stats changes,
        // stun, root ...) also take the override state.
        AddAuraType("auratype:damage_over_time", (info, context, overrideState) => new DamageOverTimeAura(info, context, overrideState));
        AddAuraType("auratype:flag_based_stats_change", (info, context, overrideState) => new FlagBasedStatsChangeAura(info, context, overrideState));
        AddAuraType("auratype:onhitcastspell", (info, context, overrideState) => new HitCastSpellAura(info, context));
        AddAuraType("auratype:healing_over_time", (info, context, overrideState) => new HealingOverTimeAura(info, context, overrideState));
        // Keys are plain strings and nothing here checks for duplicates, so adding a key that
        // already exists yields two entries with the same key.
        AddAuraType("auratype:set:character:flag", (info, context, overrideState) => new SetCharacterFlagAura(info, context, overrideState));
        // Entries are returned in the order they were added.
        return entityAuraTypes;
    }

    /// <summary>
    /// The client draws its auras: each shared entity aura gets the visuals of its display info.
    /// </summary>
    private static AbstractAura<EntityWrapper> WithVisuals(AbstractAura<EntityWrapper> aura, EntityAuraInfo info)
    {
        if (aura is EntityAuraBase entityAura)
        {
            entityAura.Visuals = new VisualEntityAura(info.AuraTypeId, info.InstanceTypeId, AuraDisplayInfoDataBase.GetDisplayInfoOrNull(info.AuraDisplayId));
        }

        return aura;
    }
}
