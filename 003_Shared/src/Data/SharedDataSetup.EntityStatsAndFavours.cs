/*
 * Builds two static lookup catalogues for the shared game data: the entity stat definitions and
 * the favour list. SetupEntityStats declares every stat inline and returns it in declaration
 * order: base pools and armor first, then attack power and damage modifiers, then per-type damage
 * and resistance values, and finally the "status:" resistance entries. SetupFavours holds no
 * catalogue of its own. It passes a single list through seven deity setup objects in a fixed
 * order, then calls SetupFavourGrid once the list is complete. The two methods share no state, so
 * they can be called in either order.
 */
using Shared.Models;
using Shared.Models.Stats;
using Shared.Text;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Graphics;
using System;
using Shared.Data.Favour;
using System.Linq;
using System.Text.Json;

namespace Shared.Data
{ 
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Setup stats for entities.
        /// </summary>
        public static List<Shared.Models.Stats.StatDescription> SetupEntityStats()
        {
            // A new list and new StatDescription objects are built on every call, so each caller
            // gets its own instances. Changing one caller's entries does not affect another
            // caller's list. Nothing here checks for duplicate Ids, so a copied entry whose Id is
            // not changed would appear twice in the result.
            List<Shared.Models.Stats.StatDescription> result = new()
            {
                new StatDescription()
                { 
                    // Id and Name are set separately and often differ: MagicResistance is shown as
                    // "Magic Armor", and the Pyro, Chloro and Aqua entries are shown as Fire,
                    // Nature and Water. Renaming the displayed Name leaves the Id alone. Editing
                    // an Id changes the key string itself, not just its label. Health is the only
                    // entry here with a MinValue above zero (1). Every other entry can reach 0 or
                    // go negative.
                    Id = "Health",
                    Name = "Health",
                    Description = "Your maximum health",
                    Flags = StatFlags.All,
                    Icon = "ui:health",
                    StringFormat = "0.",
                    MaxValue = 999999f,
                    MinValue = 1f,
                    DefaultValue = 50f,
                    IsPercentage = false,
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "Energy",
                    Name = "Energy",
                    Description = "Your maximum energy",
                    Flags = StatFlags.All,
                    Icon = "ui:energy",
                    StringFormat = "0.",
                    MaxValue = 999999f,
                    MinValue = 0f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "EnergyRegeneration",
                    Name = "Energy Regeneration",
                    Description = "Energy regeneration per second",
                    Flags = StatFlags.All,
                    Icon = "ui:energy_regeneration",
                    StringFormat = "0.",
                    MaxValue = 9999f,
                    MinValue = 0f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "Armor",
                    Name = "Armor",
                    Description = "Reduces damage taken from physical attacks",
                    Flags = StatFlags.All,
                    Icon = "ui:armor",
                    StringFormat = "0.",
                    MaxValue = 1000f,
                    MinValue = -1000f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "MagicResistance",
                    Name = "Magic Armor",
                    Description = "Reduces damage taken from magical attacks",
                    Flags = StatFlags.All,
                    Icon = "ui:magic_resistance",
                    StringFormat = "0.",
                    MaxValue = 1000f,
                    MinValue = -1000f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "KnockbackResistance",
                    Name = "Knockback Resistance",
                    Description = "Reduces how far knockbacks push you",
                    Flags = StatFlags.All,
                    Icon = "ui:knockback_resistance",
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = -1f,
                    DefaultValue = 0F,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "MovementSpeed",
                    Name = "Movement Speed",
                    Description = "Your regular movement speed",
                    Flags = StatFlags.All,
                    Icon = "ui:movement_speed",
                    StringFormat = "P0",
                    MaxValue = 9999f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "MeleeDamage",
                    Name = "Melee Attack Power",
                    Description = "Damage dealt by melee attacks",
                    Flags = StatFlags.All,
                    Icon = "ui:melee_damage_bonus",
                    StringFormat = "0.",
                    MaxValue = 99999f,
                    MinValue = -99999f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "RangedDamage",
                    Name = "Ranged Attack Power",
                    Description = "Damage dealt by ranged attacks",
                    Flags = StatFlags.All,
                    Icon = "ui:range_damage_bonus",
                    StringFormat = "0.",
                    MaxValue = 99999f,
                    MinValue = -99999f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "MagicDamage",
                    Name = "Magic Attack Power",
                    Description = "Damage dealt by magical attacks",
                    Flags = StatFlags.All,
                    Icon = "ui:magic_damage_bonus",
                    StringFormat = "0.",
                    MaxValue = 99999f,
                    MinValue = -99999f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "ThrowingDamage",
                    Name = "Throwing Attack Power",
                    Description = "Damage dealt with thrown objects",
                    Flags = StatFlags.All,
                    Icon = "ui:throwing_damage_bonus",
                    StringFormat = "0.",
                    MaxValue = 99999f,
                    MinValue = -99999f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "MeleeDamageModifier",
                    Name = "Melee Damage",
                    Description = "Modifies damage dealt with melee attacks",
                    Flags = StatFlags.All,
                    Icon = "ui:melee_damage_bonus",
                    StringFormat = "P0",
                    MaxValue = 999f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "RangedDamageModifier",
                    Name = "Ranged Damage",
                    Description = "Modifies damage dealt with ranged attacks",
                    Flags = StatFlags.All,
                    Icon = "ui:range_damage_bonus",
                    StringFormat = "P0",
                    MaxValue = 999f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "MagicDamageModifier",
                    Name = "Magic Damage",
                    Description = "Modifies damage dealt with magical attacks",
                    Flags = StatFlags.All,
                    Icon = "ui:magic_damage_bonus",
                    StringFormat = "P0",
                    MaxValue = 999f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "ThrowingDamageModifier",
                    Name = "Throwing Damage",
                    Description = "Modifies damage dealt with thrown objects",
                    Flags = StatFlags.All,
                    Icon = "ui:throwing_damage_bonus",
                    StringFormat = "P0",
                    MaxValue = 999f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "HealingDoneModifier",
                    Name = "Healing Done",
                    Description = "Modifies healing done",
                    Flags = StatFlags.All,
                    Icon = "ui:healing_done_modifier",
                    StringFormat = "P0",
                    MaxValue = 999f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "PickaxePower",
                    Name = "Pickaxe Power",
                    Description = "Power of attacks against rocks",
                    Flags = StatFlags.All,
                    Icon = "pickaxe:bronze",
                    StringFormat = "0.",
                    MaxValue = 9999f,
                    MinValue = 0f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "AxePower",
                    Name = "Axe Power",
                    Description = "Power of attacks against trees",
                    Flags = StatFlags.All,
                    Icon = "axe:bronze",
                    StringFormat = "0.",
                    MaxValue = 9999f,
                    MinValue = 0f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "AttackSpeed",
                    Name = "Attack Speed",
                    Description = "Affects the speed you attack with your weapons",
                    Flags = StatFlags.All,
                    Icon = "ui:attack_speed",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0.01f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "CritChance",
                    Name = "Crit Chance",
                    Description = "Chance to score a critical strike",
                    Flags = StatFlags.All,
                    Icon = "ui:crit_chance",
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 0f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "TrueDamageModifier",
                    Name = "True Damage",
                    Description = "Extra damage dealt with true damage sources",
                    Flags = StatFlags.All,
                    Icon = "true",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "SlashingDamageModifier",
                    Name = "Slashing Damage",
                    Description = "Extra damage dealt with slashing damage sources",
                    Flags = StatFlags.All,
                    Icon = "slashing",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "PiercingDamageModifier",
                    Name = "Piercing Damage",
                    Description = "Extra damage dealt with piercing damage sources",
                    Flags = StatFlags.All,
                    Icon = "piercing",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "BludgeoningDamageModifier",
                    Name = "Bludgeoning Damage",
                    Description = "Extra damage dealt with bludgeoning damage sources",
                    Flags = StatFlags.All,
                    Icon = "bludgeoning",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "PyroDamageModifier",
                    Name = "Fire Damage",
                    Description = "Extra damage dealt with fire damage sources",
                    Flags = StatFlags.All,
                    Icon = "fire",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "ChloroDamageModifier",
                    Name = "Nature Damage",
                    Description = "Extra damage dealt with nature damage sources",
                    Flags = StatFlags.All,
                    Icon = "nature",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "AquaDamageModifier",
                    Name = "Water Damage",
                    Description = "Extra damage dealt with water damage sources",
                    Flags = StatFlags.All,
                    Icon = "water",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "CosmoDamageModifier",
                    Name = "Cosmo Damage",
                    Description = "Extra damage dealt with cosmo damage sources",
                    Flags = StatFlags.All,
                    Icon = "cosmo",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "NecroDamageModifier",
                    Name = "Necro Damage",
                    Description = "Extra damage dealt with necro damage sources",
                    Flags = StatFlags.All,
                    Icon = "necro",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "TrueResistance",
                    Name = "True Resistance",
                    Description = "Resistance towards true damage sources",
                    Flags = StatFlags.All,
                    Icon = "true_resistance",
                    MaxValue = 1f,
                    MinValue = -10f,
                    DefaultValue = 0f,
                    StringFormat = "P0",
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "SlashingResistance",
                    Name = "Slashing Resistance",
                    Description = "Resistance towards slashing damage sources",
                    Flags = StatFlags.All,
                    Icon = "slashing_resistance",
                    MaxValue = 1f,
                    MinValue = -10f,
                    DefaultValue = 0f,
                    StringFormat = "P0",
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "PiercingResistance",
                    Name = "Piercing Resistance",
                    Description = "Resistance towards piercing damage sources",
                    Flags = StatFlags.All,
                    Icon = "piercing_resistance",
                    MaxValue = 1f,
                    MinValue = -10f,
                    DefaultValue = 0f,
                    StringFormat = "P0",
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "BludgeoningResistance",
                    Name = "Bludgeoning Resistance",
                    Description = "Resistance towards bludgeoning damage sources",
                    Flags = StatFlags.All,
                    Icon = "bludgeoning_resistance",
                    MaxValue = 1f,
                    MinValue = -10f,
                    DefaultValue = 0f,
                    StringFormat = "P0",
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "PyroResistance",
                    Name = "Fire Resistance",
                    Description = "Resistance towards fire damage sources",
                    Flags = StatFlags.All,
                    Icon = "fire_resistance",
                    MaxValue = 1f,
                    MinValue = -10f,
                    DefaultValue = 0f,
                    StringFormat = "P0",
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "ChloroResistance",
                    Name = "Nature Resistance",
                    Description = "Resistance towards nature damage sources",
                    Flags = StatFlags.All,
                    Icon = "nature_resistance",
                    MaxValue = 1f,
                    MinValue = -10f,
                    DefaultValue = 0f,
                    StringFormat = "P0",
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "AquaResistance",
                    Name = "Water Resistance",
                    Description = "Resistance towards water damage sources",
                    Flags = StatFlags.All,
                    Icon = "water_resistance",
                    MaxValue = 1f,
                    MinValue = -10f,
                    DefaultValue = 0f,
                    StringFormat = "P0",
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "CosmoResistance",
                    Name = "Cosmo Resistance",
                    Description = "Resistance towards cosmo damage sources",
                    Flags = StatFlags.All,
                    Icon = "cosmo_resistance",
                    MaxValue = 1f,
                    MinValue = -10f,
                    DefaultValue = 0f,
                    StringFormat = "P0",
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "NecroResistance",
                    Name = "Necro Resistance",
                    Description = "Resistance towards necro damage sources",
                    Flags = StatFlags.All,
                    Icon = "necro_resistance",
                    MaxValue = 1f,
                    MinValue = -10f,
                    DefaultValue = 0f,
                    StringFormat = "P0",
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "WeaponEnergyCost",
                    Name = "Weapon Energy Cost",
                    Description = "How much cheaper or expensive energy costing weapon attacks cost",
                    Flags = StatFlags.All,
                    Icon = "energy_cost",
                    StringFormat = "0.0",
                    MaxValue = 99999f,
                    MinValue = -99999f,
                    DefaultValue = 0f,
                    IsPercentage = false, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "AttackRangeModifier",
                    Name = "Attack Range",
                    Description = "How much larger or smallar attack hit boxes are",
                    Flags = StatFlags.All,
                    Icon = "attack_range",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0.01f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "Knockback",
                    Name = "Knockback",
                    Description = "How much more or less knockback attacks do",
                    Flags = StatFlags.All,
                    Icon = "knockback",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "LightSource",
                    Name = "Lighting",
                    Description = "How much passive light is generated",
                    Flags = StatFlags.All,
                    Icon = "torch",
                    StringFormat = "0.0",
                    MaxValue = 999f,
                    MinValue = 0f,
                    DefaultValue = 0f,
                    IsPercentage = false,
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "CritDamage",
                    Name = "Crit Damage",
                    Description = "How much damage critical hits deal",
                    Flags = StatFlags.All,
                    Icon = "ui:crit_chance",
                    StringFormat = "P0",
                    MaxValue = 10f,
                    MinValue = 2f,
                    DefaultValue = 2f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "SiegeDamageTakenModifier",
                    Name = "Siege Damage Taken",
                    Description = "How much damage is taken from siege attack types.",
                    Flags = StatFlags.All,
                    Icon = "ui:armor",
                    StringFormat = "0.",
                    MaxValue = 999f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true,
                    StatType = StatType.Entity,
                },

                // Status resistances
                new StatDescription()
                { 
                    Id = "status:other_aura_type",
                    Name = "Other Resistance",
                    Icon = "magnifying_glass",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:burning",
                    Name = "Burning Resistance",
                    Description = "Chance to resist being set on fire.",
                    Icon = "status_type:burning",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:poisoned",
                    Name = "Poison Resistance",
                    Description = "Chance to resist the effects of poisons.",
                    Icon = "status_type:poisoned",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:petrified",
                    Name = "Petrify Resistance",
                    Description = "Chance to resist petrification.",
                    Icon = "status_type:petrified",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:stun",
                    Name = "Stun Resistance",
                    Description = "Chance to resist being stunned.",
                    Icon = "status_type:stunned",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:slow",
                    Name = "Slow Resistance",
                    Description = "Chance to resist slowing effects.",
                    Icon = "status_type:slowed",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:disease",
                    Name = "Disease Resistance",
                    Description = "Chance to resist getting diseased.",
                    Icon = "status_type:diseased",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:curse",
                    Name = "Curse Resistance",
                    Description = "Chance to resist curses.",
                    Icon = "status_type:cursed",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:confusion",
                    Name = "Confusion Resistance",
                    Description = "Chance to resist confusion effects.",
                    Icon = "status_type:confused",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:charm",
                    Name = "Charm Resistance",
                    Description = "Chance to resist getting charmed.",
                    Icon = "status_type:charmed",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:bleed",
                    Name = "Bleed Resistance",
                    Description = "Chance to resist bleeding effects.",
                    Icon = "status_type:bleeding",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
                new StatDescription()
                { 
                    Id = "status:root",
                    Name = "Root Resistance",
                    Description = "Chance to resist getting rooted in place.",
                    Icon = "status_type:rooted",
                    Flags = StatFlags.All,
                    StringFormat = "P0",
                    MaxValue = 1f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true, 
                    StatType = StatType.Entity,
                },
            };
            // The returned list is never null or empty, and its order is the order of the
            // initializer above. Entries whose Id starts with "status:" all default to 1 and are
            // bounded to 0..1, unlike the per-type damage resistances, which default to 0 and may
            // fall to -10. StringFormat is a standard .NET numeric format string. For example,
            // "P0" scales by 100 and rounds, so a CritChance of 0.25 shows as "25%" under en-US
            // culture. "0.0" keeps one decimal, so a WeaponEnergyCost of 12.5 shows as "12.5".
            return result;
        }

        /// <summary>
        /// Setup favour descripitons
        /// </summary>
        /// <returns>List of FavourDatas</returns>
        public static List<FavourData> SetupFavours()
        {
            // One list is created here and the same instance is handed to every deity's Setup.
            // Whatever each one places in it sits alongside the entries from the earlier calls.
            List<FavourData> favours = new();

            // Setup the favours
            new CeresFavours().Setup(favours);
            // The call order sets where each deity's entries end up in the list. The sequence is
            // Ceres, Diana, Mars, Mercury, Venus, Vulcan, Minerva. Moving a line changes the order
            // of the returned favours.
            new DianaFavours().Setup(favours);
            // Mars is third in the sequence. Each Setup gets the list after all earlier deities
            // have had their turn.
            new MarsFavours().Setup(favours);
            // Mercury is fourth. Adding a deity means adding another Setup call with the same
            // list.
            new MercuryFavours().Setup(favours);
            // Venus is fifth. Each Setup object is created, used once and dropped.
            new VenusFavours().Setup(favours);
            // Vulcan is sixth. It uses the same shared list as the rest.
            new VulcanFavours().Setup(favours);
            // Minerva is last, so its entries come after all the others.
            new MinervaFavours().Setup(favours);

            // The grid is built with no argument, after all seven Setup calls have run. Keep it
            // below them so it runs only once the whole favour list has been filled.
            SetupFavourGrid();

            // The caller receives the same list instance that the Setup calls worked on. If every
            // Setup left it empty, an empty list is returned rather than null.
            return favours;
        }

    }
}
