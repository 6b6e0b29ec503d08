/*
 * Fills a caller's list with every item modifier the game offers. Each one is an ItemAura with a
 * string Id, the type id "auratype:stats_change", and a factory that builds an
 * ItemStatsChangeAuraArgs when called. The modifiers come in four groups, named by the middle part
 * of their Id: melee, ranged, armor and trinket. Within an entry, StatsToAdd maps stats to
 * modifier records that set Additive, AdditiveMultiplier or Multiplier. TierModifier is set to -1
 * on the worn-out modifiers and to 1 on the legendary ones, and is left out everywhere else.
 * FormatString holds a text key that several entries share across groups.
 */
using Shared.Aura.Args;
using Shared.Models.Auras;
using Shared.Models.Stats;
using Stat = Shared.Models.Stats.StatId;

namespace Shared.Data.Auras;

public partial class SharedDataSetup
{
    /// <summary>
    /// Appends each modifier to the given list with List.Add and returns nothing. Entries already
    /// in the list are kept, and nothing checks for existing Ids, so a second call adds a second
    /// copy of every entry under the same Ids. A null list throws on the first Add. The list ends
    /// up in the order written here: melee, then ranged, then armor, then trinkets.
    /// </summary>
    public static void SetupItemsAuras(
        List<ItemAura> auras
    )
    {
        // Of all the entries here, only this one sets AurasToAdd; it names a further aura next to
        // its stat changes. GetStateArgs is a lambda, so each call builds a new args object, with
        // its own dictionary and array. A caller that changes one result therefore leaves later
        // results as they were.
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:rusted",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = -1,
                FormatString = "ItemModifier_Rusted",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = - 0.25f},
                    [Stat.AttackSpeed] = new() {Additive = - 0.05f}
                },
                AurasToAdd = new[] { "aura:item:rusted" }
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // A milder melee penalty than rusted or damaged: -0.15 on MeleeDamageModifier alone, with
        // no AttackSpeed change. TierModifier is still -1, the same value as on the harsher
        // entries.
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:blunt",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = -1,
                FormatString = "ItemModifier_Blunt",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = - 0.15f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        
        // Matches rusted's -0.25 on MeleeDamageModifier but leaves AttackSpeed alone and adds no
        // extra aura. Its FormatString key is reused by the armor damaged entry further down.
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:damaged",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = -1,
                FormatString = "ItemModifier_Damaged",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = - 0.25f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The positive melee modifiers from here on set no TierModifier. Most of them trade a gain
        // on one stat for a small loss on another; here +0.05 melee damage costs 0.05 AttackSpeed.
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:sharpened",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Sharpened",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = 0.05f},
                    [Stat.AttackSpeed] = new() {Additive = - 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The mirror of sharpened: +0.1 AttackSpeed paid for with -0.05 MeleeDamageModifier. The
        // ranged swift entry uses the same two numbers against RangedDamageModifier.
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:swift",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Swift",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = -0.05f},
                    [Stat.AttackSpeed] = new() {Additive = 0.1f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Touches four stats, the widest melee spread below legendary. It gains +0.05 damage and
        // +0.1 CritChance, and loses 0.05 each on AttackSpeed and AttackRangeModifier.
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:precise",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Precise",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = 0.05f},
                    [Stat.AttackSpeed] = new() {Additive = - 0.05f},
                    [Stat.AttackRangeModifier] = new() {Additive = - 0.05f},
                    [Stat.CritChance] = new() {Additive = 0.1f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Gives range for damage: +0.15 AttackRangeModifier against -0.05 MeleeDamageModifier.
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:reaching",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Reaching",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = - 0.05f},
                    [Stat.AttackRangeModifier] = new() {Additive = 0.15f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // +0.1 damage and +0.1 Knockback, balanced by -0.05 on both AttackSpeed and
        // AttackRangeModifier. The ranged version further down has smaller numbers and no range
        // change.
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:forceful",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Forceful",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = 0.1f},
                    [Stat.AttackSpeed] = new() {Additive = -0.05f},
                    [Stat.AttackRangeModifier] = new() {Additive = - 0.05f},
                    [Stat.Knockback] = new() {Additive = 0.1f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Gains on both damage (+0.1) and AttackSpeed (+0.05), and gives up a little Knockback
        // (-0.05).
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:pristine",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Pristine",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = 0.1f},
                    [Stat.AttackSpeed] = new() {Additive = 0.05f},
                    [Stat.Knockback] = new() {Additive = - 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Has only gains: +0.15 MeleeDamageModifier and +0.03 CritChance.
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:masterwork",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Masterwork",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = 0.15f},
                    [Stat.CritChance] = new() {Additive = 0.03f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The top melee modifier, with TierModifier 1 and four gains. It has the same +0.15 damage
        // as masterwork, plus range +0.1, CritChance +0.05 and Knockback +0.05.
        auras.Add(new ItemAura
        {
            Id = "item_aura:melee:legendary",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = 1,
                FormatString = "ItemModifier_Legendary",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = 0.15f},
                    [Stat.AttackRangeModifier] = new() {Additive = 0.1f},
                    [Stat.CritChance] = new() {Additive = 0.05f},
                    [Stat.Knockback] = new() {Additive = 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        
        
        
        
        
        
        // The ranged counterpart of melee rusted, with the same -0.25 damage and -0.05
        // AttackSpeed. It has no AurasToAdd entry.
        auras.Add(new ItemAura
        {
            Id = "item_aura:ranged:rotted",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = -1,
                FormatString = "ItemModifier_Rotted",
                StatsToAdd = new()
                {
                    [Stat.RangedDamageModifier] = new() {Additive = - 0.25f},
                    [Stat.AttackSpeed] = new() {Additive = - 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Unlike the other ranged entries, this one keys its penalty on Stat.RangedDamage instead
        // of Stat.RangedDamageModifier. It also sets no TierModifier.
        auras.Add(new ItemAura
        {
            Id = "item_aura:ranged:weak",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Weak",
                StatsToAdd = new()
                {
                    [Stat.RangedDamage] = new() {Additive = - 0.15f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        
        // Where melee sharpened gives +0.05 damage, this one gives +0.1 RangedDamageModifier for
        // the same -0.05 AttackSpeed. The two share the "ItemModifier_Sharpened" key but keep
        // separate Ids.
        auras.Add(new ItemAura
        {
            Id = "item_aura:ranged:sharpened",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Sharpened",
                StatsToAdd = new()
                {
                    [Stat.RangedDamageModifier] = new() {Additive = 0.1f},
                    [Stat.AttackSpeed] = new() {Additive = - 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Uses the same numbers as melee swift, with the damage cost on RangedDamageModifier.
        auras.Add(new ItemAura
        {
            Id = "item_aura:ranged:swift",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Swift",
                StatsToAdd = new()
                {
                    [Stat.RangedDamageModifier] = new() {Additive = -0.05f},
                    [Stat.AttackSpeed] = new() {Additive = 0.1f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Three stats: +0.05 damage and +0.1 Knockback, against -0.05 AttackSpeed.
        auras.Add(new ItemAura
        {
            Id = "item_aura:ranged:forceful",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Forceful",
                StatsToAdd = new()
                {
                    [Stat.RangedDamageModifier] = new() {Additive = 0.05f},
                    [Stat.AttackSpeed] = new() {Additive = - 0.05f},
                    [Stat.Knockback] = new() {Additive = 0.1f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Drops the AttackSpeed bonus that melee pristine has. What remains is +0.1 damage against
        // -0.05 Knockback.
        auras.Add(new ItemAura
        {
            Id = "item_aura:ranged:pristine",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Pristine",
                StatsToAdd = new()
                {
                    [Stat.RangedDamageModifier] = new() {Additive = 0.1f},
                    [Stat.Knockback] = new() {Additive = - 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Pairs +0.15 RangedDamageModifier with +0.05 AttackSpeed, where melee masterwork pairs
        // its damage with CritChance.
        auras.Add(new ItemAura
        {
            Id = "item_aura:ranged:masterwork",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Masterwork",
                StatsToAdd = new()
                {
                    [Stat.RangedDamageModifier] = new() {Additive = 0.15f},
                    [Stat.AttackSpeed] = new() {Additive = 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // TierModifier 1 with three gains: +0.15 damage, +0.1 AttackSpeed and +0.05 CritChance.
        auras.Add(new ItemAura
        {
            Id = "item_aura:ranged:legendary",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = 1,
                FormatString = "ItemModifier_Legendary",
                StatsToAdd = new()
                {
                    [Stat.RangedDamageModifier] = new() {Additive = 0.15f},
                    [Stat.AttackSpeed] = new() {Additive = 0.1f},
                    [Stat.CritChance] = new() {Additive = 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });

        
  
        // One of two armor entries that set both Additive (-2) and AdditiveMultiplier (-0.02) on a
        // single Armor record. Both fields live in the same modifier object under one key.
        auras.Add(new ItemAura
        {
            Id = "item_aura:armor:dried",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = -1,
                FormatString = "ItemModifier_Dried",
                StatsToAdd = new()
                {
                    [Stat.Armor] = new() 
                    {
                        Additive = -2,
                        AdditiveMultiplier = -0.02f
                    }
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Its numbers are the same as dried; only the Id and FormatString differ. It reuses the
        // melee rusted key "ItemModifier_Rusted" but adds no extra aura.
        auras.Add(new ItemAura
        {
            Id = "item_aura:armor:rusted",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = -1,
                FormatString = "ItemModifier_Rusted",
                StatsToAdd = new()
                {
                    [Stat.Armor] = new()
                    {
                        Additive = -2, 
                        AdditiveMultiplier = -0.02f
                    }
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // A flat -2 on Armor with no AdditiveMultiplier, so it is lighter than dried or rusted by
        // that multiplier term.
        auras.Add(new ItemAura
        {
            Id = "item_aura:armor:damaged",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = -1,
                FormatString = "ItemModifier_Damaged",
                StatsToAdd = new()
                {
                    [Stat.Armor] = new() {Additive = - 2}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The smallest armor penalty: -1 Armor. Unlike ranged weak, this entry keeps TierModifier
        // -1 even though both share "ItemModifier_Weak".
        auras.Add(new ItemAura
        {
            Id = "item_aura:armor:weak",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = -1,
                FormatString = "ItemModifier_Weak",
                StatsToAdd = new()
                {
                    [Stat.Armor] = new() {Additive = - 1}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Changes no Armor value. It gives +0.05 MeleeDamageModifier and +0.005 to each of the
        // three physical resistances.
        auras.Add(new ItemAura
        {
            Id = "item_aura:armor:pristine",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Pristine",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = 0.05f},
                    [Stat.SlashingResistance] = new() {Additive = 0.005f},
                    [Stat.PiercingResistance] = new() {Additive = 0.005f},
                    [Stat.BludgeoningResistance] = new() {Additive = 0.005f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Doubles pristine's resistances to 0.01 each and replaces its melee bonus with +1
        // EnergyRegeneration.
        auras.Add(new ItemAura
        {
            Id = "item_aura:armor:masterwork",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Masterwork",
                StatsToAdd = new()
                {
                    [Stat.EnergyRegeneration] = new() {Additive = 1},
                    [Stat.SlashingResistance] = new() {Additive = 0.01f},
                    [Stat.PiercingResistance] = new() {Additive = 0.01f},
                    [Stat.BludgeoningResistance] = new() {Additive = 0.01f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Has the same structure as masterwork but larger: +2 EnergyRegeneration and 0.015 on each
        // physical resistance, with TierModifier 1. From pristine through masterwork to legendary
        // the resistance goes 0.005, then 0.01, then 0.015.
        auras.Add(new ItemAura
        {
            Id = "item_aura:armor:legendary",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                TierModifier = 1,
                FormatString = "ItemModifier_Legendary",
                StatsToAdd = new()
                {
                    [Stat.EnergyRegeneration] = new() {Additive = 2},
                    [Stat.SlashingResistance] = new() {Additive = 0.015f},
                    [Stat.PiercingResistance] = new() {Additive = 0.015f},
                    [Stat.BludgeoningResistance] = new() {Additive = 0.015f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The entries from here to the end of the armor group set no TierModifier and each pay for
        // their gain with EnergyRegeneration. Here -2 regeneration buys +0.1 KnockbackResistance.
        auras.Add(new ItemAura
        {
            Id = "item_aura:armor:bulwark",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Bulwark",
                StatsToAdd = new()
                {
                    [Stat.EnergyRegeneration] = new() {Additive = -2},
                    [Stat.KnockbackResistance] = new() {Additive = 0.1f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Trades -2 EnergyRegeneration for +5 MagicResistance. The hyphen is part of the Id, while
        // the FormatString key is written "AntiHex".
        auras.Add(new ItemAura
        {
            Id = "item_aura:armor:anti-hex",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_AntiHex",
                StatsToAdd = new()
                {
                    [Stat.MagicResistance] = new() {Additive = 5f},
                    [Stat.EnergyRegeneration] = new() {Additive = -2}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The cheapest trade in this group: +1 Armor for -1 EnergyRegeneration.
        auras.Add(new ItemAura
        {
            Id = "item_aura:armor:hardened",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Hardened",
                StatsToAdd = new()
                {
                    [Stat.Armor] = new() {Additive = 1},
                    [Stat.EnergyRegeneration] = new() {Additive = -1},
                },
            },
            AuraTypeId = "auratype:stats_change"
        });

        
        
        
        // Trinket modifiers each touch one stat family and come in pairs, a weaker entry followed
        // by a stronger one. Here melee damage goes from 0.02 to 0.04 in the next entry.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:angry",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Angry",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = 0.02f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:violent",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Violent",
                StatsToAdd = new()
                {
                    [Stat.MeleeDamageModifier] = new() {Additive = 0.04f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The ranged damage pair is pointy at 0.02 and piercing at 0.04.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:pointy",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Pointy",
                StatsToAdd = new()
                {
                    [Stat.RangedDamageModifier] = new() {Additive = 0.02f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:piercing",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Piercing",
                StatsToAdd = new()
                {
                    [Stat.RangedDamageModifier] = new() {Additive = 0.04f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The magic damage pair is blessed at 0.02 and sacred at 0.04.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:blessed",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Blessed",
                StatsToAdd = new()
                {
                    [Stat.MagicDamageModifier] = new() {Additive = 0.02f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:sacred",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Sacred",
                StatsToAdd = new()
                {
                    [Stat.MagicDamageModifier] = new() {Additive = 0.04f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The throwing damage pair is heavy at 0.02 and forceful at 0.04. The stronger one shares
        // the "ItemModifier_Forceful" key with the melee and ranged forceful entries, even though
        // they change different stats.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:heavy",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Heavy",
                StatsToAdd = new()
                {
                    [Stat.ThrowingDamageModifier] = new() {Additive = 0.02f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:forceful",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Forceful",
                StatsToAdd = new()
                {
                    [Stat.ThrowingDamageModifier] = new() {Additive = 0.04f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The key here is the string literal "status:slow", not a Stat member. Because an index
        // initializer assigns through the indexer, any key the dictionary's key type accepts can
        // be used.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:enduring",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Enduring",
                StatsToAdd = new()
                {
                    ["status:slow"] = new() {Additive = 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The stronger step above enduring. It raises the "status:slow" value from 0.05 to 0.08
        // and adds a second string key, "status:root", at 0.05.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:surefooted",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Surefooted",
                StatsToAdd = new()
                {
                    ["status:slow"] = new() {Additive = 0.08f},
                    ["status:root"] = new() {Additive = 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Sets Multiplier rather than Additive on EnergyRegeneration: 0.02 here and 0.04 in
        // energetic.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:lively",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Lively",
                StatsToAdd = new()
                {
                    [Stat.EnergyRegeneration] = new() {Multiplier = 0.02f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // Besides doubling lively's regeneration Multiplier to 0.04, it adds a flat +5 to Energy.
        // It is the only trinket whose stronger entry touches a second stat.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:energetic",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Energetic",
                StatsToAdd = new()
                {
                    [Stat.EnergyRegeneration] = new() {Multiplier = 0.04f},
                    [Stat.Energy] = new() {Additive = 5}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The movement pair uses the smallest steps in the group: 0.01 here and 0.02 in swift.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:hasty",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Hasty",
                StatsToAdd = new()
                {
                    [Stat.MovementSpeed] = new() {Additive = 0.01f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:swift",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Swift",
                StatsToAdd = new()
                {
                    [Stat.MovementSpeed] = new() {Additive = 0.02f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The health pair is not a doubling: +3 here and +5 in resilient.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:hearty",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Hearty",
                StatsToAdd = new()
                {
                    [Stat.Health] = new() {Additive = 3}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:resilient",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Resilient",
                StatsToAdd = new()
                {
                    [Stat.Health] = new() {Additive = 5}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The armor pair is guarding at +1 and defending at +2, the same scale as the armor
        // group's hardened entry.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:guarding",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Guarding",
                StatsToAdd = new()
                {
                    [Stat.Armor] = new() {Additive = 1}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:defending",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Defending",
                StatsToAdd = new()
                {
                    [Stat.Armor] = new() {Additive = 2}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The magic resistance pair is protecting at +1 and warding at +2. These are far smaller
        // than anti-hex's +5 on the same stat.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:protecting",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Protecting",
                StatsToAdd = new()
                {
                    [Stat.MagicResistance] = new() {Additive = 1}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:warding",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Warding",
                StatsToAdd = new()
                {
                    [Stat.MagicResistance] = new() {Additive = 2}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The CritChance pair is lucky at 0.01 and precise at 0.02.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:lucky",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Lucky",
                StatsToAdd = new()
                {
                    [Stat.CritChance] = new() {Additive = 0.01f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:precise",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Precise",
                StatsToAdd = new()
                {
                    [Stat.CritChance] = new() {Additive = 0.02f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The CritDamage pair is exact at 0.05 and assassins at 0.1.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:exact",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Exact",
                StatsToAdd = new()
                {
                    [Stat.CritDamage] = new() {Additive = 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:assassins",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Assassins",
                StatsToAdd = new()
                {
                    [Stat.CritDamage] = new() {Additive = 0.1f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The AttackRangeModifier pair is grasping at 0.05 and reaching at 0.1. The stronger one
        // shares its key with melee reaching, which gives +0.15 at a damage cost.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:grasping",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Grasping",
                StatsToAdd = new()
                {
                    [Stat.AttackRangeModifier] = new() {Additive = 0.05f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:reaching",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Reaching",
                StatsToAdd = new()
                {
                    [Stat.AttackRangeModifier] = new() {Additive = 0.1f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        // The AttackSpeed pair is fast at 0.02 and quick at 0.04. It is the last group the method
        // appends.
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:fast",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Fast",
                StatsToAdd = new()
                {
                    [Stat.AttackSpeed] = new() {Additive = 0.02f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
        
        auras.Add(new ItemAura
        {
            Id = "item_aura:trinket:quick",
            GetStateArgs = () => new ItemStatsChangeAuraArgs {
                FormatString = "ItemModifier_Quick",
                StatsToAdd = new()
                {
                    [Stat.AttackSpeed] = new() {Additive = 0.04f}
                },
            },
            AuraTypeId = "auratype:stats_change"
        });
    }
}
