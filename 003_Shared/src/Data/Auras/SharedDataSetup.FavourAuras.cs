/*
 * Builds the table of favour aura definitions by appending EntityAuraInfo records to a list the
 * caller owns. Each record pairs a string Id with a GetStateArgs lambda, plus string keys for aura
 * type, status type and, on some records, display. The lambda constructs a fresh args object every
 * time it is invoked. In each entry here the AuraTypeId matches its args class: stats_change with
 * StatsChangeAuraArgs, simple_aura with SimpleAuraArgs, onhitcastspell with HitCastSpellAuraArgs,
 * and healing_over_time with HealingOverTimeAuraArgs. The onhitcastspell records link to other
 * auras only through AuraId strings, and two of those point at records added right after them in
 * this method.
 */
using System.Collections.Generic;
using Shared.Aura.Args;
using Shared.Models.Auras;
using Shared.Models.Stats;

namespace Shared.Data.Auras;

public partial class SharedDataSetup
{
    /// <summary>
    /// Appends to the given list and never clears or reads it, so calling this twice on one list
    /// adds every record twice, and a null list throws NullReferenceException at the first Add.
    /// Stat names and Ids are plain strings, so the compiler does not catch a misspelled key and a
    /// new record needs an Id that is not already in the list.
    /// </summary>
    public static void SetupFavourEntityAuras(List<EntityAuraInfo> auras)
    {
        // Sets only Multiplier, to 1, on MeleeDamage, so every other StatModificationData field
        // keeps its default, and it sets no Duration. The lambda names its parameter context but
        // never reads it, just as the discard parameters used elsewhere go unread.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:melee_damage_increase",
            GetStateArgs = (context) => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MeleeDamage", new StatModificationData
                        {
                            Multiplier = 1f
                        }
                    }
                }
            },
            InstanceTypeId = "melee_damage_talent_test",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_burning",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Four damage modifier stats each get Additive 0.02 for Duration 10 at Priority -1, and
        // StackableAmount caps the stacks at 10. If each stack adds its own 0.02, a full stack
        // reaches 0.2 per modifier. The collection initializer calls Dictionary.Add, so repeating
        // a stat key inside this dictionary throws ArgumentException when GetStateArgs is invoked,
        // not while this method runs.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:shield_enrage",
            GetStateArgs = (context) => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MagicDamageModifier", new StatModificationData
                        {
                            Additive = 0.02f
                        }
                    },
                    {
                        "MeleeDamageModifier", new StatModificationData
                        {
                            Additive = 0.02f
                        }
                    },
                    {
                        "ThrowingDamageModifier", new StatModificationData
                        {
                            Additive = 0.02f
                        }
                    },
                    {
                        "RangedDamageModifier", new StatModificationData
                        {
                            Additive = 0.02f
                        }
                    }
                },
                Duration = 10,
                Priority = -1
            },
            InstanceTypeId = "shield_enrage",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_shield_enrage",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            StackableAmount = 10
        });

        // The SimpleAuraArgs here carry no stat data. The record holds only a Duration of 2 along
        // with its instance and display ids.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:tome_dash_energy",
            GetStateArgs = (_) => new SimpleAuraArgs { Duration = 2f },
            InstanceTypeId = "tome_dash_energy",
            AuraTypeId = "auratype:simple_aura",
            AuraDisplayId = "aura_display_tome_dash_energy",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // A negative Multiplier of -0.5 on MagicResistance for Duration 10. It is one of only two
        // records here marked IsBuff false; the other is the deep wounds damage reduction near the
        // end.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:tome_magic_penetration",
            GetStateArgs = (_) => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MagicResistance", new StatModificationData
                        {
                            Multiplier = -0.5f
                        }
                    }
                },
                Duration = 10
            },
            InstanceTypeId = "tome_magic_penetration",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_tome_magic_penetration",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = false
        });

        // Adds 1 to LightSource through Additive and sets no Duration and no AuraDisplayId. Its
        // properties are listed in a different order from most records, which has no effect
        // because each initializer assignment sets a different property.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:torch",
            GetStateArgs = (_) => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "LightSource", new StatModificationData
                        {
                            Additive = 1f
                        }
                    },
                },
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:torch"
        });

        // When the trigger is AuraTrigger.MeleeHitDealt and the requirement DamageSourceIsSword is
        // met, Chance 0.3 names aura:general:deep_wounds as the aura to cast on Target.Target,
        // with PlayVfx true. The linked aura is named only by this string, so renaming it means
        // editing this AuraId as well.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:deep_wounds_applicator",
            GetStateArgs = _ => new HitCastSpellAuraArgs
            {
                Chance = 0.3f,
                AuraId = "aura:general:deep_wounds",
                Target = Target.Target,
                PlayVfx = true,
                HitCastRequirement = HitCastRequirements.DamageSourceIsSword
            },
            InstanceTypeId = "deep_wounds_applicator",
            AuraTypeId = "auratype:onhitcastspell",
            AuraTriggers = AuraTrigger.MeleeHitDealt,
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // With Chance 1, trigger AnyCriticalHitDealt and Target.Self, this record points at
        // aura:favour:crit_movement_speed, which is added next. Both strings must stay identical
        // because the link is a plain string.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:crit_movement_speed_applicator",
            GetStateArgs = _ => new HitCastSpellAuraArgs
            {
                Chance = 1f,
                AuraId = "aura:favour:crit_movement_speed",
                Target = Target.Self
            },
            InstanceTypeId = "crit_movement_speed_applicator",
            AuraTypeId = "auratype:onhitcastspell",
            AuraStatusTypeId = "status:other_aura_type",
            AuraTriggers = AuraTrigger.AnyCriticalHitDealt,
            IsBuff = true
        });

        // This is the aura named by the crit applicator above: MovementSpeed Additive 0.15 for
        // Duration 3. Unlike damage_energy_reg, it sets no StackableAmount, so repeated crits meet
        // whatever default EntityAuraInfo gives that property.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:crit_movement_speed",
            GetStateArgs = (_) => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MovementSpeed", new StatModificationData
                        {
                            Additive = 0.15f
                        }
                    }
                },
                Duration = 3f
            },
            InstanceTypeId = "crit_movement_speed",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_crit_movement_speed",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // TimeBetweenTicks 2 and HealingPerTick 10 work out to 5 healing per unit of time when the
        // ticks run at that spacing. No Duration is set on these args.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:power_napper",
            GetStateArgs = (_) => new HealingOverTimeAuraArgs
            {
                TimeBetweenTicks = 2f,
                HealingPerTick = 10f
            },
            InstanceTypeId = "power_napper",
            AuraTypeId = "auratype:healing_over_time",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Adds 0.03 to CritChance. Like crit_damage below, it sets no InstanceTypeId, so both
        // records keep EntityAuraInfo's default for that property.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:crit_chance",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "CritChance", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Adds 0.25 to CritDamage, again without an InstanceTypeId. The separate crit_damage2
        // record further down adds 0.1 to the same stat under its own Ids.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:crit_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "CritDamage", new StatModificationData
                        {
                            Additive = 0.25f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Fires on AnyHitDealt with Chance 1 and names aura:favour:damage_energy_reg on
        // Target.Self, which is the record added right after this one.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:damage_energy_reg_applicator",
            GetStateArgs = _ => new HitCastSpellAuraArgs
            {
                Chance = 1f,
                AuraId = "aura:favour:damage_energy_reg",
                Target = Target.Self
            },
            InstanceTypeId = "damage_energy_reg_applicator",
            AuraTypeId = "auratype:onhitcastspell",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            AuraTriggers = AuraTrigger.AnyHitDealt
        });

        // Multiplier 0.05 on EnergyRegeneration for Duration 5 at Priority -1, with
        // StackableAmount 6; if every stack contributes 0.05, six stacks give 0.3. Its applicator
        // fires at Chance 1 on any hit, so StackableAmount is the only limit this method sets on
        // how far it builds.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:damage_energy_reg",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "EnergyRegeneration", new StatModificationData
                        {
                            Multiplier = 0.05f
                        }
                    }
                },
                Duration = 5,
                Priority = -1
            },
            InstanceTypeId = "damage_energy_reg",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_damage_energy_reg",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            StackableAmount = 6
        });

        // Adds 0.25 to MovementSpeed for Duration 3. No AuraId in this method names it, so
        // whatever casts it must do so by this Id string.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:dagger_movement_speed",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MovementSpeed", new StatModificationData
                        {
                            Additive = 0.25f
                        }
                    }
                },
                Duration = 3
            },
            InstanceTypeId = "dagger_movement_speed",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_dagger_movement_speed",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Additive 0.02 on RangedDamageModifier for Duration 5 at Priority -1, capped at 5 stacks;
        // if stacks add up, five of them reach 0.1. Like dagger_movement_speed, no applicator in
        // this method references it.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:bow_damage_stack",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "RangedDamageModifier", new StatModificationData
                        {
                            Additive = 0.02f
                        }
                    }
                },
                Duration = 5,
                Priority = -1
            },
            InstanceTypeId = "bow_damage_stack",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_bow_damage_stack",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            StackableAmount = 5
        });

        // Adds 0.15 to MovementSpeed for Duration 2 at Priority -1. Its InstanceTypeId is
        // crossbow_speed, which does not repeat the Id suffix, so code matching on instance type
        // has to use that exact string.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:crossbow_hit_speed",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MovementSpeed", new StatModificationData
                        {
                            Additive = 0.15f
                        }
                    }
                },
                Duration = 2,
                Priority = -1
            },
            InstanceTypeId = "crossbow_speed",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_crossbow_hit_speed",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Melee-hit applicator with Chance 0.3 that names aura:favour:spear_armor_penetration on
        // Target.Target. Unlike the deep wounds applicator, it sets neither HitCastRequirement nor
        // PlayVfx, so those keep their defaults.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:spear_armor_pen_applicator",
            GetStateArgs = _ => new HitCastSpellAuraArgs
            {
                Chance = 0.3f,
                AuraId = "aura:favour:spear_armor_penetration",
                Target = Target.Target,
            },
            InstanceTypeId = "spear_armor_pen_applicator",
            AuraTypeId = "auratype:onhitcastspell",
            AuraTriggers = AuraTrigger.MeleeHitDealt,
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // SimpleAuraArgs with Duration 4 and Priority 999. That priority is far above the -1 used
        // by the stacking stat auras in this method.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:knockout_countdown",
            GetStateArgs = _ => new SimpleAuraArgs
            {
                Duration = 4,
                Priority = 999
            },
            InstanceTypeId = "knockout_countdown",
            AuraTypeId = "auratype:simple_aura",
            AuraStatusTypeId = "status:other_aura_type",
            AuraDisplayId = "aura_display_knockout_countdown",
            IsBuff = true
        });

        // BonusMultiplier 0.5 is the only field set on ThrowingDamage, so Additive and Multiplier
        // stay at their defaults. The throwing_attack_bonus record later also targets
        // ThrowingDamage, but through Additive 2.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:throwing_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "ThrowingDamage", new StatModificationData
                        {
                            BonusMultiplier = 0.5f
                        }
                    }
                }
            },
            InstanceTypeId = "throwing_damage",
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        // On AuraTrigger.ThrownHitDealt, Chance 0.5 names aura:general:stunned on Target.Target.
        // On average, half of the triggering thrown hits roll the stun.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:throwing_stun_applicator",
            GetStateArgs = _ => new HitCastSpellAuraArgs
            {
                Chance = 0.5f,
                AuraId = "aura:general:stunned",
                Target = Target.Target
            },
            InstanceTypeId = "throwing_stun_applicator",
            AuraTypeId = "auratype:onhitcastspell",
            AuraTriggers = AuraTrigger.ThrownHitDealt,
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Adds 1 to MagicDamage with no Duration. Its InstanceTypeId repeats the Id with favour:
        // in place of aura:favour:, the pattern most of the untimed records below follow.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:magic_attack_power",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MagicDamage", new StatModificationData
                        {
                            Additive = 1
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:magic_attack_power"
        });

        // Adds 0.03 to AttackSpeed. The attack_speed2 record later adds 0.05 to the same stat
        // under a separate Id and InstanceTypeId, so the two remain distinct records in the list.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:attack_speed",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "AttackSpeed", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:attack_speed"
        });

        // Adds a flat 1 to MeleeDamage. This is a different stat key from the MeleeDamageModifier
        // records, which use fractional additives such as 0.03.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:melee_attack_power",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MeleeDamage", new StatModificationData
                        {
                            Additive = 1
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:melee_attack_power"
        });
        // Multiplier 0.03 on Armor. The armor_bonus record below uses Additive 2 on the same stat;
        // the two differ only in which StatModificationData field they set and by how much.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:overall_armor",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Armor", new StatModificationData
                        {
                            Multiplier = 0.03f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:overall_armor"
        });
        // Multiplier 0.1 on Health. Writing the parameter as (_) with parentheses is the same
        // discard as the bare _ used in other entries.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:max_health",
            GetStateArgs = (_) => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Health", new StatModificationData
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:max_health"
        });

        // BonusMultiplier 0.1 on MagicDamage. This is separate from magic_attack_power, which sets
        // Additive 1 on the same stat.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:magic_attack_power_bonuses",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MagicDamage", new StatModificationData
                        {
                            BonusMultiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:magic_attack_power_bonuses"
        });

        // Additive 0.1 on PyroDamageModifier. This and the next four records share one shape and
        // differ only in the element stat key and their Ids.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:fire_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "PyroDamageModifier", new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:fire_damage"
        });

        // Additive 0.1 on AquaDamageModifier, in the same shape as fire_damage.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:aqua_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "AquaDamageModifier", new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:aqua_damage"
        });

        // The Id says nature_damage, but the stat key is ChloroDamageModifier; the stat string
        // inside StatsToAdd, not the Id, decides which stat changes.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:nature_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "ChloroDamageModifier", new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:nature_damage"
        });
        // Additive 0.1 on NecroDamageModifier, in the same shape as the element records above.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:necro_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "NecroDamageModifier", new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:necro_damage"
        });
        // Additive 0.1 on CosmoDamageModifier, the last of the five element damage records.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:cosmo_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "CosmoDamageModifier", new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:cosmo_damage"
        });
        // Additive 0.03 on PiercingDamageModifier, which is smaller than the 0.1 given to each
        // element modifier above.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:piercing_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "PiercingDamageModifier", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:piercing_damage"
        });

        // Adds a flat 1 to RangedDamage. The 2 suffix is part of both the Id and the
        // InstanceTypeId, so lookups must include it exactly.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:ranged_attack_bonus2",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "RangedDamage", new StatModificationData
                        {
                            Additive = 1
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:ranged_attack_bonus2"
        });
        // Additive 2 on ThrowingDamage, double the flat 1 given to the MeleeDamage, MagicDamage
        // and RangedDamage records.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:throwing_attack_bonus",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "ThrowingDamage", new StatModificationData
                        {
                            Additive = 2
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:throwing_attack_bonus"
        });
        // Uses the same four modifiers and the same Additive 0.02 as shield_enrage, but sets no
        // Duration, Priority or StackableAmount and has its own Ids. Each key appears once even
        // though the key order differs.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:overall_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MeleeDamageModifier", new StatModificationData
                        {
                            Additive = 0.02f
                        }
                    },
                    {
                        "MagicDamageModifier", new StatModificationData
                        {
                            Additive = 0.02f
                        }
                    },
                    {
                        "ThrowingDamageModifier", new StatModificationData
                        {
                            Additive = 0.02f
                        }
                    },
                    {
                        "RangedDamageModifier", new StatModificationData
                        {
                            Additive = 0.02f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:overall_damage"
        });
        // Additive 0.05 on AttackRangeModifier, with no Duration, under the favour:weapon_range
        // instance type.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:weapon_range",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "AttackRangeModifier", new StatModificationData
                        {
                            Additive = 0.05f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:weapon_range"
        });
        // Additive 0.05 on AttackSpeed, larger than the 0.03 from the earlier attack_speed record
        // on the same stat.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:attack_speed2",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "AttackSpeed", new StatModificationData
                        {
                            Additive = 0.05f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:attack_speed2"
        });
        // Additive 0.1 on KnockbackResistance; the Knockback stat used by knockback_bonus is a
        // separate key.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:knockback_resistance",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "KnockbackResistance", new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:knockback_resistance"
        });
        // Adds a flat 2 to MagicResistance. Other records touch the same stat through a negative
        // Multiplier in tome_magic_penetration and a BonusMultiplier in magic_armor_bonuses.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:magic_armor",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MagicResistance", new StatModificationData
                        {
                            Additive = 2
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:magic_armor"
        });

        // Adds a flat 2 to Armor, alongside the Multiplier 0.03 on Armor from overall_armor.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:armor_bonus",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Armor", new StatModificationData
                        {
                            Additive = 2
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:armor_bonus"
        });

        // Multiplier 0.1 on Energy, matching max_health's 0.1 on Health.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:max_energy",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Energy", new StatModificationData
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:max_energy"
        });

        // Additive 0.1 on CritDamage, under Ids distinct from the 0.25 crit_damage record.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:crit_damage2",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "CritDamage", new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:crit_damage2"
        });

        // Adds 0.02 to MovementSpeed with no Duration, unlike the timed MovementSpeed records
        // above, which add 0.15 to 0.25.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:movement_speed",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MovementSpeed", new StatModificationData
                        {
                            Additive = 0.02f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:movement_speed"
        });

        // Additive 0.1 on the Knockback stat key, which is distinct from KnockbackResistance
        // above.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:knockback_bonus",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Knockback", new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:knockback_bonus"
        });

        // Additive 0.03 on MeleeDamageModifier. The melee_damage2 record near the end adds 0.1 to
        // the same key under its own Ids.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:melee_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MeleeDamageModifier", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:melee_damage"
        });

        // BonusMultiplier 0.1 on MagicResistance, with every other modification field left at its
        // default.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:magic_armor_bonuses",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MagicResistance", new StatModificationData
                        {
                            BonusMultiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:magic_armor_bonuses"
        });

        // Eight resistance keys each get Additive 0.03. Adding a resistance means adding one more
        // pair here, and repeating an existing key throws when GetStateArgs is invoked.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:all_resistances",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "AquaResistance", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    },
                    {
                        "PyroResistance", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    },
                    {
                        "ChloroResistance", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    },
                    {
                        "NecroResistance", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    },
                    {
                        "CosmoResistance", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    },
                    {
                        "BludgeoningResistance", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    },
                    {
                        "PiercingResistance", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    },
                    {
                        "SlashingResistance", new StatModificationData
                        {
                            Additive = 0.03f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:all_resistances"
        });

        // The stat keys here are status:slow and status:root, written in the same status: form as
        // the AuraStatusTypeId strings, and each gets Additive 0.25.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:slow_root_resistance",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "status:slow", new StatModificationData
                        {
                            Additive = 0.25f
                        }
                    },
                    {
                        "status:root", new StatModificationData
                        {
                            Additive = 0.25f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:slow_root_resistance"
        });

        // Additive 0.1 on MeleeDamageModifier, more than three times the 0.03 from melee_damage.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:melee_damage2",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MeleeDamageModifier", new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:melee_damage2"
        });

        // The aura:special Id prefix and the status:system AuraStatusTypeId set this record apart
        // from the favour records around it. It adds 0.2 to MovementSpeed for Duration 2, with
        // Duration written before StatsToAdd, which changes nothing.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:special:shield_perfect_block_speed",
            GetStateArgs = (_) => new StatsChangeAuraArgs
            {
                Duration = 2f,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MovementSpeed", new StatModificationData
                        {
                            Additive = 0.2f
                        }
                    }
                }
            },
            InstanceTypeId = "shield_perfect_block_speed",
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:system",
            IsBuff = true
        });

        // Melee-hit applicator with Chance 0.1 and PlayVfx false. It is the only applicator here
        // that sets an InternalCooldown, at 1.8.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:tome_melee_cast",
            GetStateArgs = _ => new HitCastSpellAuraArgs()
            {
                Chance = 0.1f,
                Target = Target.Target,
                PlayVfx = false,
                InternalCooldown = 1.8f
            },
            InstanceTypeId = "tome_melee_cast",
            AuraTypeId = "auratype:onhitcastspell",
            AuraTriggers = AuraTrigger.MeleeHitDealt,
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Additive -0.25 on all four damage modifiers for Duration 5, under the status:bleed
        // status type and marked IsBuff false, which sets it apart from the positive damage
        // records above.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:deep_wounds:damage_reduction",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "MagicDamageModifier", new StatModificationData
                        {
                            Additive = -0.25f
                        }
                    },
                    {
                        "MeleeDamageModifier", new StatModificationData
                        {
                            Additive = -0.25f
                        }
                    },
                    {
                        "RangedDamageModifier", new StatModificationData
                        {
                            Additive = -0.25f
                        }
                    },
                    {
                        "ThrowingDamageModifier", new StatModificationData
                        {
                            Additive = -0.25f
                        }
                    }
                },
                Duration = 5,
            },
            InstanceTypeId = "deep_wounds:damage_reduction",
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:bleed",
            IsBuff = false
        });

        // Multiplier 0.3 on PickaxePower. The empty parentheses in StatsChangeAuraArgs() change
        // nothing compared with the initializer-only form used elsewhere.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:pickaxe_power",
            GetStateArgs = (_) => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "PickaxePower", new StatModificationData
                        {
                            Multiplier = 0.3f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:pickaxe_power"
        });

        // Multiplier 0.3 on AxePower. This is the last record appended, so it ends up at the end
        // of the list.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:favour:axe_power",
            GetStateArgs = (_) => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "AxePower", new StatModificationData
                        {
                            Multiplier = 0.3f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            InstanceTypeId = "favour:axe_power"
        });
    }
}
