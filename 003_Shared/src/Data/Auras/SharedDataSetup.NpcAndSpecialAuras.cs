/*
 * Fills caller-supplied lists with fixed aura definitions: one method adds NPC buffs, debuffs and
 * elite variants, the other adds player, system and utility auras. Each entry ties a string Id to
 * an aura type, a status category and a GetStateArgs factory that builds the per-instance argument
 * object. Nothing here applies an aura; the lists only describe them, and the behaviour comes from
 * whatever handles each AuraTypeId. Neither method reads the list or checks for duplicate Ids, so
 * calling one twice adds every entry again.
 */
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Models.Auras;
using Shared.Models.Player;
using Shared.Models.Stats;

namespace Shared.Data.Auras;

public partial class SharedDataSetup
{
    /// <summary>
    /// Appends NPC-side definitions to the given list in declaration order; a null list throws on
    /// the first Add.
    /// </summary>
    public static void SetupNPCEntityAuras(List<EntityAuraInfo> auras)
    {
        // The factory runs on each call and returns a new args object, so state changed on one
        // aura instance is not shared with another.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:enraged", GetStateArgs = _ => new EnragedAuraArgs { Multiplier = 2f, Color = Color.Red }, AuraTypeId = "auratype:enraged", InstanceTypeId = "enraged", AuraStatusTypeId = "status:other_aura_type", IsBuff = true });
        // Each elite factory builds a new StatsToAdd dictionary per call; the keys are plain
        // strings, so a misspelled stat name still compiles and is only caught, if at all, where
        // the stats are resolved.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:elite:blazing", GetStateArgs = _ => new EliteAuraArgs { EliteType = Aura.Args.EliteType.Blazing, Color = Color.Red, StatsToAdd = new Dictionary<string, StatModificationData>
        {
            { "Health", new StatModificationData{Multiplier = 0.6f} },
            { "MovementSpeed", new StatModificationData{Multiplier = 0.2f} },
            { "AttackSpeed", new StatModificationData{Multiplier = 0.2f} },
            { "MagicDamage", new StatModificationData{Multiplier = 0.2f} },
            { "MeleeDamage", new StatModificationData{Multiplier = 0.2f} },
        } }, AuraDisplayId = "aura_display_blazing", AuraTypeId = "auratype:elite", InstanceTypeId = "blazing", AuraStatusTypeId = "status:other_aura_type", IsBuff = true });
        // Same as blazing except the Purple color and 0.5 on MagicDamage and MeleeDamage instead
        // of 0.2.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:elite:demonic", GetStateArgs = _ => new EliteAuraArgs { EliteType = Aura.Args.EliteType.Demonic, Color = Color.Purple, StatsToAdd = new Dictionary<string, StatModificationData>
        {
            { "Health", new StatModificationData{Multiplier = 0.6f} },
            { "MovementSpeed", new StatModificationData{Multiplier = 0.2f} },
            { "AttackSpeed", new StatModificationData{Multiplier = 0.2f} },
            { "MagicDamage", new StatModificationData{Multiplier = 0.5f} },
            { "MeleeDamage", new StatModificationData{Multiplier = 0.5f} },
        } }, AuraDisplayId = "aura_display_demonic", AuraTypeId = "auratype:elite", InstanceTypeId = "demonic", AuraStatusTypeId = "status:other_aura_type", IsBuff = true });
        // Unlike blazing and demonic, verdant has no MovementSpeed entry and uses the largest
        // Health value here, 1.2.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:elite:verdant", GetStateArgs = _ => new EliteAuraArgs { EliteType = Aura.Args.EliteType.Verdant, Color = Color.Green, StatsToAdd = new Dictionary<string, StatModificationData>
        {
            { "AttackSpeed", new StatModificationData{Multiplier = 0.2f} },
            { "MagicDamage", new StatModificationData{Multiplier = 0.5f} },
            { "MeleeDamage", new StatModificationData{Multiplier = 0.5f} },
            { "Health", new StatModificationData{Multiplier = 1.2f} },
        } }, AuraDisplayId = "aura_display_verdant", AuraTypeId = "auratype:elite", InstanceTypeId = "verdant", AuraStatusTypeId = "status:other_aura_type", IsBuff = true });
        // Matches verdant's stat set except Health 0.9 and the LightBlue color.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:elite:teleporting", GetStateArgs = _ => new EliteAuraArgs { EliteType = Aura.Args.EliteType.Teleporting, Color = Color.LightBlue, StatsToAdd = new Dictionary<string, StatModificationData>
        {
            { "AttackSpeed", new StatModificationData{Multiplier = 0.2f} },
            { "MagicDamage", new StatModificationData{Multiplier = 0.5f} },
            { "MeleeDamage", new StatModificationData{Multiplier = 0.5f} },
            { "Health", new StatModificationData{Multiplier = 0.9f} },
        } }, AuraDisplayId = "aura_display_teleporting", AuraTypeId = "auratype:elite", InstanceTypeId = "teleporting", AuraStatusTypeId = "status:other_aura_type", IsBuff = true });
        // Healing values are fixed: 3 per tick with 1 between ticks over a duration of 5, which
        // gives about five ticks if a tick lands at each interval.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:minor_health_regen", GetStateArgs = _ => new HealingOverTimeAuraArgs { HealingPerTick = 3f, TimeBetweenTicks = 1f, Duration = 5f }, InstanceTypeId = "health_regen", AuraTypeId = "auratype:healing_over_time", AuraStatusTypeId = "status:other_aura_type", AuraDisplayId = "aura_display_npc_health_regen", IsBuff = true });
        // Uses an aura:item prefix but is registered with the NPC set; its root lasts 1 against 4
        // for the NPC roots below.
        auras.Add(new EntityAuraInfo { Id = "aura:item:druid_root", GetStateArgs = _ => new RootAuraArgs { Duration = 1f }, InstanceTypeId = "player_root", AuraTypeId = "auratype:root", AuraStatusTypeId = "status:root", IsBuff = false, AuraDisplayId = "aura_display_root_root" });
        // This entry and aura:npc:root:1 differ only in InstanceTypeId and display id, which lets
        // both exist under separate instance keys.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:root", GetStateArgs = _ => new RootAuraArgs { Duration = 4f }, InstanceTypeId = "root", AuraTypeId = "auratype:root", AuraStatusTypeId = "status:root", IsBuff = false, AuraDisplayId = "aura_display_root_curse" });
        auras.Add(new EntityAuraInfo { Id = "aura:npc:root:1", GetStateArgs = _ => new RootAuraArgs { Duration = 4f }, InstanceTypeId = "root1", AuraTypeId = "auratype:root", AuraStatusTypeId = "status:root", IsBuff = false, AuraDisplayId = "aura_display_root_root" });
        // Negative multipliers are used for slows; this one and the next two all share
        // InstanceTypeId "slow", so how they stack or replace each other is decided by the
        // stats_change handling, not here.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:slow", GetStateArgs = _ => new StatsChangeAuraArgs { StatsToAdd = new Dictionary<string, StatModificationData>
        {
            { "MovementSpeed", new StatModificationData{Multiplier=-0.5f} },
        }, Duration = 3f }, InstanceTypeId = "slow", AuraDisplayId = "aura_display_slow", AuraTypeId = "auratype:stats_change", AuraStatusTypeId = "status:slow", IsBuff = false });
        // Same -0.5 slow as aura:npc:slow but with a much shorter 0.5 duration.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:magicus_minerva:laser_slow", GetStateArgs = _ => new StatsChangeAuraArgs { StatsToAdd = new Dictionary<string, StatModificationData>
        {
            { "MovementSpeed", new StatModificationData{Multiplier=-0.5f} },
        }, Duration = 0.5f }, InstanceTypeId = "slow", AuraDisplayId = "aura_display_slow", AuraTypeId = "auratype:stats_change", AuraStatusTypeId = "status:slow", IsBuff = false });
        // Strongest slow in the set at -0.75, with its own display id but the shared "slow"
        // instance key.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:slow:skeleton", GetStateArgs = _ => new StatsChangeAuraArgs { StatsToAdd = new Dictionary<string, StatModificationData>
        {
            { "MovementSpeed", new StatModificationData{Multiplier=-0.75f} },
        }, Duration = 3f }, InstanceTypeId = "slow", AuraDisplayId = "aura_display_slow_skeleton", AuraTypeId = "auratype:stats_change", AuraStatusTypeId = "status:slow", IsBuff = false });
        // DamagePerTick has a single nonzero component of 4; with 1.5 between ticks over 4.5 that
        // is up to three ticks.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:dot:water", GetStateArgs = _ => new DamageOverTimeAuraArgs
        {
            DamageVfxType = DamageVfxType.Enchanting,
            DamagePerTick = new DamageTypesArray(0f, 0f, 0f, 0f, 0f, 0f, 4f, 0f, 0f),
            TimeBetweenTicks = 1.5f, Duration = 4.5f
        }, AuraDisplayId = "aura_display_dot_water", AuraTypeId = "auratype:damage_over_time", InstanceTypeId = "dot_water", AuraStatusTypeId = "status:burning", IsBuff = false });
        // Positive MovementSpeed multiplier of 0.5, the mirror of the slows above.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:speedbuff", GetStateArgs = _ => new StatsChangeAuraArgs
        {
            StatsToAdd = new Dictionary<string, StatModificationData>
            {
                { "MovementSpeed", new StatModificationData { Multiplier = 0.5f } }
            },
            Duration = 4.5f
        }, AuraTypeId = "auratype:stats_change", AuraStatusTypeId = "status:other_aura_type", InstanceTypeId = "magus_speedbuff", AuraDisplayId = "aura_display_movement_speed_buff", IsBuff = true });
        // Uses the MeleeDamageModifier and RangedDamageModifier keys, not the MeleeDamage and
        // MagicDamage keys used by the elites, so the two sets touch different stats.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:magus_enrage", GetStateArgs = _ => new StatsChangeAuraArgs
        {
            StatsToAdd = new Dictionary<string, StatModificationData>
            {
                { "MovementSpeed", new StatModificationData { Multiplier = 0.15f } },
                { "MeleeDamageModifier", new StatModificationData { Multiplier = 0.2f } },
                { "RangedDamageModifier", new StatModificationData { Multiplier = 0.2f } }
            },
            Duration = 5f
        }, AuraDisplayId = "aura_display_rage", AuraTypeId = "auratype:stats_change", AuraStatusTypeId = "status:other_aura_type", InstanceTypeId = "magus_enraged", IsBuff = true });
        // Same enraged type as aura:npc:enraged but Multiplier 1 instead of 2, with its own
        // instance key so both can be tracked apart.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:magus_enrage_color", GetStateArgs = _ => new EnragedAuraArgs { Multiplier = 1, Color = Color.Red }, AuraTypeId = "auratype:enraged", InstanceTypeId = "magus_enrage_color", AuraStatusTypeId = "status:other_aura_type", IsBuff = true });
        // Unlike the other slows it reports status:other_aura_type rather than status:slow.
        auras.Add(new EntityAuraInfo { Id = "aura:npc:satyr_ranger:slow", GetStateArgs = _ => new StatsChangeAuraArgs
        {
            StatsToAdd = new Dictionary<string, StatModificationData>
            {
                { "MovementSpeed", new StatModificationData { Multiplier = -0.35f } }
            },
            Duration = 1f
        }, AuraDisplayId = "aura_display_satyr_ranger_slow", AuraTypeId = "auratype:stats_change", AuraStatusTypeId = "status:other_aura_type", InstanceTypeId = "satyr_ranger_slow", IsBuff = false });
    }
    
    /// <summary>
    /// Appends player, system and utility auras; most report status:system and several set
    /// DoNotSave.
    /// </summary>
    public static void SetupSpecialEntityAuras(List<EntityAuraInfo> auras)
    {
        // Disables both entity and terrain collisions for a short 0.2 duration; no InstanceTypeId
        // is set.
        auras.Add(new EntityAuraInfo { Id = "aura:special:catapult_ignore_collisions", GetStateArgs = _ => new IgnoreCollisionsAuraArgs { AllowEntityCollisions = false, AllowTerrainCollisions = false, Duration = 0.2f}, AuraTypeId = "auratype:ignore_collisions", AuraStatusTypeId = "status:system", IsBuff = true, DoNotSave = true });
        // Keeps terrain collisions on and sets DisableWhenNotThrown instead of a Duration, so its
        // end depends on the ignore_collisions handling.
        auras.Add(new EntityAuraInfo { Id = "aura:special:ignore_collisions_until_on_ground", GetStateArgs = _ => new IgnoreCollisionsAuraArgs { AllowEntityCollisions = false, AllowTerrainCollisions = true, DisableWhenNotThrown = true }, AuraTypeId = "auratype:ignore_collisions", AuraStatusTypeId = "status:system", IsBuff = true, DoNotSave = true });
        // SimpleAuraArgs carries no effect values; the entry exists for its display id and
        // instance key.
        auras.Add(new EntityAuraInfo { Id = "aura:special:player_sledgehammer_buff", GetStateArgs = _ => new SimpleAuraArgs(), AuraDisplayId = "aura_display_fully_charged", AuraTypeId = "auratype:simple_aura", InstanceTypeId = "player_weapon_buff", AuraStatusTypeId = "status:system", IsBuff = true, DoNotSave = true });
        auras.Add(new EntityAuraInfo { Id = "aura:special:player_spelltome_charged", GetStateArgs = _ => new SimpleAuraArgs(), AuraDisplayId = "aura_display_fully_charged_spell", AuraTypeId = "auratype:simple_aura", InstanceTypeId = "player_spelltome_buff", AuraStatusTypeId = "status:system", IsBuff = true, DoNotSave = true });
        // Shares InstanceTypeId player_spelltome_buff with the charged entry above, differing only
        // in display id.
        auras.Add(new EntityAuraInfo { Id = "aura:special:player_spelltome_charging", GetStateArgs = _ => new SimpleAuraArgs(), AuraDisplayId = "aura_display_charging", AuraTypeId = "auratype:simple_aura", InstanceTypeId = "player_spelltome_buff", AuraStatusTypeId = "status:system", IsBuff = true, DoNotSave = true });
        // Uses Additive = 1 on MeleeDamageModifier rather than a Multiplier, and shares
        // player_weapon_buff with the sledgehammer buff.
        auras.Add(new EntityAuraInfo { Id = "aura:special:player_shield_buff", GetStateArgs = _ => new StatsChangeAuraArgs()
        {
            StatsToAdd = new Dictionary<string, StatModificationData>
            {
                { "MeleeDamageModifier", new StatModificationData { Additive = 1f } }
            },
            Duration = 5f
        }, AuraDisplayId = "aura_display_perfect_block", AuraTypeId = "auratype:stats_change", InstanceTypeId = "player_weapon_buff", AuraStatusTypeId = "status:system", IsBuff = true, DoNotSave = true });
        // Same collision settings as the catapult entry but no Duration and no DoNotSave, so it is
        // left out of the DoNotSave group.
        auras.Add(new EntityAuraInfo { Id = "aura:special:ignore_collisions", GetStateArgs = _ => new IgnoreCollisionsAuraArgs { AllowEntityCollisions = false, AllowTerrainCollisions = false }, AuraTypeId = "auratype:ignore_collisions", AuraDisplayId = null, AuraStatusTypeId = "status:system", IsBuff = true });
        auras.Add(new EntityAuraInfo { Id = "aura:special:do_not_generate_threat", GetStateArgs = _ => new DoNotGenerateThreatAuraArgs(), AuraTypeId = "auratype:do_not_generate_threat", AuraDisplayId = null, AuraStatusTypeId = "status:system", IsBuff = true });
        // Sets a base Health value of 1 through the base_stats type rather than through a stats
        // change.
        auras.Add(new EntityAuraInfo { Id = "aura:special:set_max_health", GetStateArgs = _ => new BaseStatsAuraArgs() { BaseStats = new() { { "Health", 1 } } }, InstanceTypeId = "set_max_health", AuraTypeId = "auratype:base_stats", AuraDisplayId = "aura_set_max_health", AuraStatusTypeId = "status:system", IsBuff = false });
        // Every DamagePerTick component is zero, and Duration is -1, the same value used by
        // visual_hook_attach and no_loot.
        auras.Add(new EntityAuraInfo { Id = "aura:special:burning_zombie", GetStateArgs = _ => new DamageOverTimeAuraArgs
        {
            DamageVfxType = DamageVfxType.Incinerating,
            DamagePerTick = new DamageTypesArray(0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f),
            TimeBetweenTicks = 1f, Duration = -1,
        }, AuraDisplayId = "aura_display_burning", AuraTypeId = "auratype:damage_over_time", InstanceTypeId = "fire", AuraStatusTypeId = "status:system", IsBuff = false });
        auras.Add(new EntityAuraInfo { Id = "aura:special:visual_hook_attach", GetStateArgs = _ => new SimpleAuraArgs { Duration = -1 }, AuraDisplayId = "aura_display_hook_attach", InstanceTypeId = "visual_hook_attach", AuraTypeId = "auratype:simple_aura", AuraStatusTypeId = "status:system", IsBuff = false, DoNotSave = true });
        // The only factory here that reads its context argument, so its duration can differ per
        // owner.
        auras.Add(new EntityAuraInfo { Id = "aura:special:potion_cooldown", GetStateArgs = context =>
        {
            // Without a spell bridge or owner id the player flag cannot be looked up, so the base
            // 60 is returned.
            if (context.SpellBridge == null || context.OwnerEntityId == null)
            {
                return new SimpleAuraArgs { Duration = 60f };
            }
            // The flag is a nullable struct; a null result means the player has no reduction and
            // falls through to 60.
            var flag = context.SpellBridge.GetPlayerFlagValue(context.OwnerEntityId, "potion_cooldown_reduction");
            if (flag != null)
            {
                // Value1 is taken as a fraction off the base, e.g. Value1 = 0.25 gives 60 * (1 -
                // 0.25) = 45.
                return new SimpleAuraArgs { Duration = 60f * (1 - flag.Value.Value1) };
            }
            return new SimpleAuraArgs { Duration = 60f };
        }, AuraDisplayId = "aura_display_potion_cooldown", InstanceTypeId = "potion_cooldown", AuraTypeId = "auratype:simple_aura", AuraStatusTypeId = "status:system", IsBuff = false });
        // InstanceTypeId is the same string as AuraTypeId; DisableBaseLoot is the only effect
        // value set.
        auras.Add(new EntityAuraInfo { Id = "aura:special:no_loot", GetStateArgs = _ => new LootAuraArgs { Duration = -1, DisableBaseLoot = true }, InstanceTypeId = "auratype:loot", AuraTypeId = "auratype:loot", AuraStatusTypeId = "status:system", IsBuff = false });
        // The only entry that sets StackableAmount, allowing up to 99 stacks, each with a duration
        // of 1200.
        auras.Add(new EntityAuraInfo { Id = "aura:special:sacrifice_spawn_increase", GetStateArgs = _ => new SimpleAuraArgs { Duration = 1200 }, InstanceTypeId = "bad_omen", AuraTypeId = "auratype:simple_aura", AuraStatusTypeId = "status:system", AuraDisplayId = "aura_display_bad_omen", IsBuff = false, StackableAmount = 99 });
    }
}
