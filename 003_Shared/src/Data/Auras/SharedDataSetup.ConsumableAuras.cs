/*
 * Appends a fixed catalogue of aura definitions for food and consumables to a list that the caller
 * supplies, using one static method of the partial SharedDataSetup class. Each definition is an
 * EntityAuraInfo that pairs string ids (aura, instance type, aura type, display, status type) with
 * a GetStateArgs factory that builds the aura's parameters. Three args classes are used, and
 * within this method each is always paired with one AuraTypeId: HealingOverTimeAuraArgs with
 * healing_over_time, StatsChangeAuraArgs with stats_change, and DoNotGenerateThreatAuraArgs with
 * do_not_generate_threat. Nothing is read or checked; the list simply grows by 35 entries in the
 * written order.
 */
using System.Collections.Generic;
using Shared.Models.Auras;
using Shared.Aura.Args;
using Shared.Models.Stats;

namespace Shared.Data.Auras
{
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Adds 35 entries to the caller's list without clearing it, checking for duplicates or
        /// sorting, so calling it twice gives each Id twice and the entries keep the order written
        /// here. A null list throws NullReferenceException at the first Add, before anything has
        /// been added. Each GetStateArgs lambda discards its ApplyAuraContext and runs a `new`
        /// expression, so every call returns a fresh args object (and a fresh StatsToAdd
        /// dictionary), and no two applications share mutable state. Every entry sets IsBuff true
        /// and the same AuraStatusTypeId, "status:other_aura_type".
        /// </summary>
        public static void SetupConsumableEntityAuras(List<EntityAuraInfo> auras)
        {
            // region Food Well fed auras

            // well_fed small
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:well_fed:1",
                GetStateArgs = (ApplyAuraContext _) => new HealingOverTimeAuraArgs
                {
                    HealingPerTick = 1,
                    TimeBetweenTicks = 10,
                    Duration = 600,
                    HiddenHealing = true,
                },
                InstanceTypeId = "well_fed",
                AuraTypeId = "auratype:healing_over_time",
                AuraDisplayId = "aura_display_well_fed",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // well_fed medium
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:well_fed:2",
                GetStateArgs = (ApplyAuraContext _) => new HealingOverTimeAuraArgs
                {
                    HealingPerTick = 2,
                    TimeBetweenTicks = 10,
                    Duration = 600,
                    HiddenHealing = true,
                },
                InstanceTypeId = "well_fed",
                AuraTypeId = "auratype:healing_over_time",
                AuraDisplayId = "aura_display_well_fed",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // well_fed large
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:well_fed:3",
                GetStateArgs = (ApplyAuraContext _) => new HealingOverTimeAuraArgs
                {
                    HealingPerTick = 3,
                    TimeBetweenTicks = 10,
                    Duration = 600,
                    HiddenHealing = true,
                },
                InstanceTypeId = "well_fed",
                AuraTypeId = "auratype:healing_over_time",
                AuraDisplayId = "aura_display_well_fed",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // the very large aura
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:well_fed:4",
                GetStateArgs = (ApplyAuraContext _) => new HealingOverTimeAuraArgs
                {
                    HealingPerTick = 4,
                    TimeBetweenTicks = 10,
                    Duration = 600,
                    HiddenHealing = true,
                },
                InstanceTypeId = "well_fed",
                AuraTypeId = "auratype:healing_over_time",
                AuraStatusTypeId = "status:other_aura_type",
                AuraDisplayId = "aura_display_well_fed",
                IsBuff = true,
            });

            // endregion

            // region Consumable Auras

            auras.Add(new EntityAuraInfo
            {
                Id = "aura:slow_heal",
                GetStateArgs = (ApplyAuraContext _) => new HealingOverTimeAuraArgs
                {
                    HealingPerTick = 1,
                    TimeBetweenTicks = 1,
                    Duration = 10,
                },
                InstanceTypeId = "consumable_health_regen",
                AuraTypeId = "auratype:healing_over_time",
                AuraDisplayId = "aura_display_health_regen",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // Has the same tick numbers as aura:slow_heal above, but sets HiddenHealing and uses
            // its own InstanceTypeId, "potion_health_regen". That id matches no other entry here,
            // so this aura shares no instance type with the consumable_health_regen entries.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:slow_heal:potion",
                GetStateArgs = (ApplyAuraContext _) => new HealingOverTimeAuraArgs
                {
                    HealingPerTick = 1,
                    TimeBetweenTicks = 1,
                    Duration = 10,
                    HiddenHealing = true,
                },
                InstanceTypeId = "potion_health_regen",
                AuraTypeId = "auratype:healing_over_time",
                AuraDisplayId = "aura_display_health_regen",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // Its args and every id except Id match aura:slow_heal exactly, so the two differ only
            // by lookup key. The number in the Id matches the arithmetic: Duration 10 /
            // TimeBetweenTicks 1 = 10 intervals, and at HealingPerTick 1 that gives 10 healing if
            // one tick lands per interval.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:health_regen_10",
                GetStateArgs = (ApplyAuraContext _) => new HealingOverTimeAuraArgs
                {
                    HealingPerTick = 1,
                    TimeBetweenTicks = 1,
                    Duration = 10,
                },
                InstanceTypeId = "consumable_health_regen",
                AuraTypeId = "auratype:healing_over_time",
                AuraDisplayId = "aura_display_health_regen",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // Same shape as health_regen_10 with HealingPerTick doubled: 2 per tick over 10 / 1 =
            // 10 intervals gives 20, which is the figure in the Id. It shares InstanceTypeId
            // "consumable_health_regen" with aura:slow_heal and health_regen_10.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:health_regen_20",
                GetStateArgs = (ApplyAuraContext _) => new HealingOverTimeAuraArgs
                {
                    HealingPerTick = 2,
                    TimeBetweenTicks = 1,
                    Duration = 10
                },
                InstanceTypeId = "consumable_health_regen",
                AuraTypeId = "auratype:healing_over_time",
                AuraDisplayId = "aura_display_health_regen",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // 5 per tick over 10 intervals gives the 50 in the Id. Unlike the 10 and 20 variants,
            // its InstanceTypeId is "health_regen", the same value as spring_water_regen at the
            // end of the method, not "consumable_health_regen".
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:health_regen_50",
                GetStateArgs = (ApplyAuraContext _) => new HealingOverTimeAuraArgs
                {
                    HealingPerTick = 5,
                    TimeBetweenTicks = 1,
                    Duration = 10
                },
                InstanceTypeId = "health_regen",
                AuraTypeId = "auratype:healing_over_time",
                AuraDisplayId = "aura_display_health_regen",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // Smallest of three defence_buff tiers that share InstanceTypeId and display id. Each
            // adds the same amount to both Armor and MagicResistance: micro +1 for 300, minor +2
            // for 600, major +4 for 900. Each tier doubles the bonus, and the duration grows by
            // 300 per tier.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:defence_buff:micro",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "Armor", new StatModificationData { Additive = 1 } },
                        { "MagicResistance", new StatModificationData { Additive = 1 } }
                    },
                    Duration = 300,
                },
                InstanceTypeId = "defence_buff",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_defence_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // First of three attack_speed_buff tiers: micro 0.05 for 300, minor 0.1 for 600, major
            // 0.25 for 900. The f suffix makes these literals float, while the whole-number
            // Additive values elsewhere are integer literals that convert implicitly.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:attack_speed_buff:micro",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "AttackSpeed", new StatModificationData { Additive = 0.05f } }
                    },
                    Duration = 300,
                },
                InstanceTypeId = "attack_speed_buff",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_attack_speed_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // Adds the same flat amount to all three damage stats, MeleeDamage, MagicDamage and
            // RangedDamage, so melee, magic and ranged gain equally. The minor (+2, 600) and major
            // (+4, 900) damage_buff tiers follow the same pattern as defence_buff.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:damage_buff:micro",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "MeleeDamage", new StatModificationData { Additive = 1 } },
                        { "MagicDamage", new StatModificationData { Additive = 1 } },
                        { "RangedDamage", new StatModificationData { Additive = 1 } }
                    },
                    Duration = 300,
                },
                InstanceTypeId = "damage_buff",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_damage_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // Doubles the micro tier for both stats (+2 Armor, +2 MagicResistance) and doubles its
            // duration to 600. The InstanceTypeId and AuraDisplayId match the other defence_buff
            // tiers.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:defence_buff:minor",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "Armor", new StatModificationData { Additive = 2 } },
                        { "MagicResistance", new StatModificationData { Additive = 2 } }
                    },
                    Duration = 600,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "defence_buff",
                AuraDisplayId = "aura_display_defence_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // Top defence tier: +4 to each stat for 900, twice the minor bonus. It keeps the same
            // InstanceTypeId "defence_buff" as the micro and minor entries.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:defence_buff:major",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "Armor", new StatModificationData { Additive = 4 } },
                        { "MagicResistance", new StatModificationData { Additive = 4 } }
                    },
                    Duration = 900,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "defence_buff",
                AuraDisplayId = "aura_display_defence_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // Doubles micro's 0.05 to 0.1 and its 300 duration to 600. It keeps the shared
            // "attack_speed_buff" instance type and display.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:attack_speed_buff:minor",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "AttackSpeed", new StatModificationData { Additive = 0.1f } }
                    },
                    Duration = 600,
                },
                InstanceTypeId = "attack_speed_buff",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_attack_speed_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // Top attack speed tier at 0.25, two and a half times the minor value rather than
            // another doubling, lasting 900.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:attack_speed_buff:major",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "AttackSpeed", new StatModificationData { Additive = 0.25f } }
                    },
                    Duration = 900,
                },
                InstanceTypeId = "attack_speed_buff",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_attack_speed_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // The major crit tier is added before the minor one, so list order is not tier order.
            // Anything that relies on position rather than Id would see major first. Major gives
            // CritChance +0.08 for 900, twice the minor bonus.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:crit_buff:major",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "CritChance", new StatModificationData { Additive = 0.08f } }
                    },
                    Duration = 900,
                },
                InstanceTypeId = "crit_buff",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_crit_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // Half the major bonus (0.04) and two thirds of its duration (600). It shares
            // InstanceTypeId "crit_buff" and the display id with the major entry.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:crit_buff:minor",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "CritChance", new StatModificationData { Additive = 0.04f } }
                    },
                    Duration = 600,
                },
                InstanceTypeId = "crit_buff",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_crit_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // Doubles the micro damage tier to +2 on each of the three damage stats, for 600.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:damage_buff:minor",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "MeleeDamage", new StatModificationData { Additive = 2 } },
                        { "MagicDamage", new StatModificationData { Additive = 2 } },
                        { "RangedDamage", new StatModificationData { Additive = 2 } }
                    },
                    Duration = 600,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "damage_buff",
                AuraDisplayId = "aura_display_damage_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // Top damage tier: +4 on each of the three damage stats for 900, the same tier pattern
            // as defence_buff.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:damage_buff:major",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "MeleeDamage", new StatModificationData { Additive = 4 } },
                        { "MagicDamage", new StatModificationData { Additive = 4 } },
                        { "RangedDamage", new StatModificationData { Additive = 4 } }
                    },
                    Duration = 900,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "damage_buff",
                AuraDisplayId = "aura_display_damage_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // Touches MeleeDamage alone, +1, for a short 60. Its InstanceTypeId "strength_buff" is
            // shared with major_strength_buff below.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:minor_strength_buff",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "MeleeDamage", new StatModificationData { Additive = 1 } }
                    },
                    Duration = 60,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "strength_buff",
                AuraDisplayId = "aura_display_strength_buff",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // The only StatModificationData in this method that sets Multiplier as well as
            // Additive (2 flat and 0.1 multiplier) on MeleeDamage, for 180, three times the minor
            // duration. It shares InstanceTypeId "strength_buff" with the minor entry but has its
            // own AuraDisplayId, "aura_display_strength_buff_major".
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:major_strength_buff",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "MeleeDamage", new StatModificationData { Additive = 2, Multiplier = 0.1f }}
                    },
                    Duration = 180,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "strength_buff",
                AuraDisplayId = "aura_display_strength_buff_major",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // NecroResistance +0.15 for 120 under InstanceTypeId "necro_resistance". Unlike the
            // major tier, it adds nothing under a status key.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:necrotic_resistance:minor",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "NecroResistance", new StatModificationData { Additive = 0.15f } }
                    },
                    Duration = 120,
                },
                InstanceTypeId = "necro_resistance",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_necro_resistance",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // Doubles the minor resistance to 0.3 and raises the duration from 120 to 900. The
            // dictionary also carries a "status:curse" key with Additive 1, which uses the same
            // "status:" prefix as AuraStatusTypeId values. Whatever reads StatsToAdd receives both
            // keys together.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:necrotic_resistance:major",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "NecroResistance", new StatModificationData { Additive = 0.3f } },
                        { "status:curse", new StatModificationData { Additive = 1 } }
                    },
                    Duration = 900,
                },
                InstanceTypeId = "necro_resistance",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_necro_resistance",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // The base fire tier. Its Id has no ":minor" suffix, unlike the necrotic pair, so
            // lookups must use this exact string. It adds PyroResistance +0.2 and a
            // "status:burning" key at 1, for 300.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:fire_resistance",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "PyroResistance", new StatModificationData { Additive = 0.2f } },
                        { "status:burning", new StatModificationData { Additive = 1 } }
                    },
                    Duration = 300,
                },
                InstanceTypeId = "fire_resistance",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_fire_resistance",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // Raises PyroResistance from 0.2 to 0.3 and the duration from 300 to 900. It keeps
            // "status:burning" at 1, so the two fire tiers differ only in resistance and duration.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:fire_resistance:major",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "PyroResistance", new StatModificationData { Additive = 0.3f } },
                        { "status:burning", new StatModificationData { Additive = 1 } }
                    },
                    Duration = 900,
                },
                InstanceTypeId = "fire_resistance",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_fire_resistance",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // Same layout as the base fire entry with ChloroResistance +0.2 and a
            // "status:poisoned" key at 1, for 300, under InstanceTypeId "nature_resistance".
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:nature_resistance",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "ChloroResistance", new StatModificationData { Additive = 0.2f } },
                        { "status:poisoned", new StatModificationData { Additive = 1 } }
                    },
                    Duration = 300,
                },
                InstanceTypeId = "nature_resistance",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_nature_resistance",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // Nature major mirrors fire major: resistance 0.2 becomes 0.3, duration 300 becomes
            // 900, and the status key stays at 1.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:nature_resistance:major",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "ChloroResistance", new StatModificationData { Additive = 0.3f } },
                        { "status:poisoned", new StatModificationData { Additive = 1 } }
                    },
                    Duration = 900,
                },
                InstanceTypeId = "nature_resistance",
                AuraTypeId = "auratype:stats_change",
                AuraDisplayId = "aura_display_nature_resistance",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // The only entry that builds DoNotGenerateThreatAuraArgs, setting only Duration (10).
            // Its AuraTypeId is the matching "auratype:do_not_generate_threat", and its
            // InstanceTypeId "no_aggro" is used by no other entry here.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:do_not_generate_threat",
                GetStateArgs = (ApplyAuraContext _) => new DoNotGenerateThreatAuraArgs
                {
                    Duration = 10,
                },
                AuraTypeId = "auratype:do_not_generate_threat",
                InstanceTypeId = "no_aggro",
                AuraDisplayId = "aura_display_no_aggro",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // Raises two stats at once, EnergyRegeneration +2 and Energy +5, for 120. It shares
            // InstanceTypeId "energy_regen" with the major variant.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:energy_regen",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "EnergyRegeneration", new StatModificationData { Additive = 2 } },
                        { "Energy", new StatModificationData { Additive = 5 } }
                    },
                    Duration = 120,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "energy_regen",
                AuraDisplayId = "aura_display_energy_regen",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });
            
            // Same duration (120) and ids as energy_regen except Id. EnergyRegeneration goes from
            // 2 to 3 and Energy from 5 to 15, three times the base Energy bonus.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:energy_regen_major",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "EnergyRegeneration", new StatModificationData { Additive = 3 } },
                        { "Energy", new StatModificationData { Additive = 15 } }
                    },
                    Duration = 120,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "energy_regen",
                AuraDisplayId = "aura_display_energy_regen",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true
            });

            // A short (20) burst of three stats. Stat keys are matched as written, so
            // "MeleeDamageModifier" is a separate key from the "MeleeDamage" used by the strength
            // and damage buffs. The two add to different entries, not to one total.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:rage",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "MovementSpeed", new StatModificationData { Additive = 0.2f } },
                        { "AttackSpeed", new StatModificationData { Additive = 0.5f } },
                        { "MeleeDamageModifier", new StatModificationData { Additive = 0.5f } }
                    },
                    Duration = 20,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "rage",
                AuraDisplayId = "aura_display_rage",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // Pairs a flat MagicDamage +10 with a separate "MagicDamageModifier" key at 0.5, both
            // lasting 20. InstanceTypeId "spellpower" appears only here.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:major_spellpower",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "MagicDamageModifier", new StatModificationData { Additive = 0.5f } },
                        { "MagicDamage", new StatModificationData { Additive = 10 } }
                    },
                    Duration = 20,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "spellpower",
                AuraDisplayId = "aura_display_spellpower_major",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // A single stat, KnockbackResistance +0.5, for 60, under InstanceTypeId
            // "knockback_resist", which no other entry uses.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:resin_knockback_resist",
                GetStateArgs = (ApplyAuraContext _) => new StatsChangeAuraArgs
                {
                    StatsToAdd = new Dictionary<string, StatModificationData>
                    {
                        { "KnockbackResistance", new StatModificationData { Additive = 0.5f } }
                    },
                    Duration = 60,
                },
                AuraTypeId = "auratype:stats_change",
                InstanceTypeId = "knockback_resist",
                AuraDisplayId = "aura_display_knockback_resist",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // HealingPerTick 5 over Duration 20 / TimeBetweenTicks 1 = 20 intervals gives 100 if
            // one tick lands per interval. It shares InstanceTypeId "health_regen" with
            // health_regen_50 but has its own AuraDisplayId. Like the other consumable regen
            // entries except the potion, it leaves HiddenHealing unset.
            auras.Add(new EntityAuraInfo
            {
                Id = "aura:consumable:spring_water_regen",
                GetStateArgs = (ApplyAuraContext _) => new HealingOverTimeAuraArgs
                {
                    HealingPerTick = 5,
                    TimeBetweenTicks = 1,
                    Duration = 20,
                },
                InstanceTypeId = "health_regen",
                AuraTypeId = "auratype:healing_over_time",
                AuraDisplayId = "aura_display_health_regen_springwater",
                AuraStatusTypeId = "status:other_aura_type",
                IsBuff = true,
            });

            // endregion
        }
    }
}
