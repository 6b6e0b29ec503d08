/*
 * Registers a fixed catalogue of 43 worship-unlock auras by appending EntityAuraInfo entries to a
 * caller-supplied list, in source order, without reading or clearing what the list already holds.
 * Nearly every entry pairs the auratype:stats_change type with a StatsChangeAuraArgs. Its
 * StatsToAdd maps stat-name strings to a StatModificationData that sets one of Additive,
 * Multiplier or BonusMultiplier. One entry instead uses SetCharacterFlagAuraArgs with a
 * character-flag aura type. Six entries carry InstanceTypeId "blessing" and an AuraDisplayId; the
 * rest leave both unset. Every entry is a buff with the same AuraStatusTypeId, and every
 * GetStateArgs lambda ignores its argument and builds a new args object on each call.
 */
using Shared.Aura.Args;
using Shared.Models.Auras;
using Shared.Models.Stats;

namespace Shared.Data.Auras;

public partial class SharedDataSetup
{
    /// <summary>
    /// 实体的增益光环
    /// </summary>
    public static void SetupWorshipUnlocksEntityAuras(List<EntityAuraInfo> auras)
    {
        // If the list is null, this first Add throws NullReferenceException before anything is
        // appended. Nothing checks for existing Ids, so calling the method twice on one list adds
        // every Id twice. This Mars entry shows the blessing shape: InstanceTypeId "blessing" plus
        // its own AuraDisplayId, with a Multiplier of 0.1 on MeleeDamage. The same MeleeDamage
        // Multiplier of 0.1 reappears later under aura:worship:melee_damage_boost_mercury without
        // those two fields, so the two stay separate entries told apart by Id.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:mars_blessing",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "MeleeDamage", new StatModificationData()
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            InstanceTypeId = "blessing",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_mars_blessing",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // This is the flat counterpart to the blessing above. It touches the same MeleeDamage key
        // but uses Additive with 1, so the two entries differ only in which StatModificationData
        // field carries the value. The key must match the stat name exactly, since the dictionary
        // uses the default string comparer, which is ordinal and case-sensitive.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:mars_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "MeleeDamage", new StatModificationData()
                        {
                            Additive = 1
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Adds 2 to MagicResistance through Additive. Like every non-blessing entry, it does not
        // set InstanceTypeId or AuraDisplayId, so those properties keep whatever defaults
        // EntityAuraInfo gives them.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:magic_resistance",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "MagicResistance", new StatModificationData()
                        {
                            Additive = 2
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // The key targets NecroDamageModifier rather than a plain damage stat. It takes a
        // fractional Additive of 0.15, where the flat damage entries above use whole numbers.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:necro_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "NecroDamageModifier", new StatModificationData()
                        {
                            Additive = 0.15f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Adds 0.03 to CritChance. A second entry, aura:worship:crit_chance_mercury, adds 0.02 to
        // the same key; both are registered side by side because their Ids differ.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:crit_chance",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "CritChance", new StatModificationData()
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
        
        // Uses BonusMultiplier rather than Multiplier on MeleeDamage. With the two entries above,
        // all three StatModificationData fields now appear on this one stat: Additive 1,
        // Multiplier 0.1 and BonusMultiplier 0.1. How each field enters the final stat is decided
        // by the code that reads StatModificationData, not here.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:melee_bonus_boost",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "MeleeDamage", new StatModificationData()
                        {
                            BonusMultiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.1 on SlashingDamageModifier, one of the per-damage-type modifier keys
        // alongside the bludgeoning and piercing entries further down.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:slashing_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "SlashingDamageModifier", new StatModificationData()
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        // Adds 1 to Armor. aura:worship:armor_vulcan later builds an identical
        // StatsChangeAuraArgs. Editing one does not affect the other, because each lambda
        // constructs its own dictionary on every call.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:mars_armor",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "Armor", new StatModificationData()
                        {
                            Additive = 1
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.1 on KnockbackResistance. The lambda discards its parameter, so the args are
        // the same for every entity the aura is evaluated for.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:knockback_resistance",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "KnockbackResistance", new StatModificationData()
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Armor counterpart of melee_bonus_boost, with BonusMultiplier 0.1 on Armor. Together with
        // mars_armor, armor_vulcan and vulcan_blessing, four entries in this method touch Armor,
        // each through its own Id.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:armor_bonus_boost",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "Armor", new StatModificationData()
                        {
                            BonusMultiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.1 on BludgeoningDamageModifier, with the same value and shape as the slashing
        // entry.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:bludgeoning_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "BludgeoningDamageModifier", new StatModificationData()
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Second blessing, with Multiplier 0.25 on Health. This is the largest Multiplier set in
        // this method; every other Multiplier value here is 0.1. It keeps both blessing fields:
        // InstanceTypeId "blessing" and its own AuraDisplayId.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:ceres_blessing",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "Health", new StatModificationData()
                        {
                            Multiplier = 0.25f
                        }
                    }
                }
            },
            InstanceTypeId = "blessing",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_ceres_blessing",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Flat 1 on RangedDamage via Additive. ranged_damage_boost below adds a BonusMultiplier to
        // the same key, mirroring the melee pair.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:ranged_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "RangedDamage", new StatModificationData()
                        {
                            Additive = 1
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.1 on PiercingDamageModifier. piercing_damage_venus later adds 0.05 on the
        // same key under a separate Id.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:piercing_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "PiercingDamageModifier", new StatModificationData()
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Adds 1 to the LightSource stat. The 1f literal is a float, while some entries write
        // whole numbers such as 1 or 2 without a suffix. The Additive property accepts both forms,
        // so the difference is only in spelling.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:torch_boost",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "LightSource", new StatModificationData()
                        {
                            Additive = 1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // BonusMultiplier 0.1 on RangedDamage, the ranged match for melee_bonus_boost.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:ranged_damage_boost",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "RangedDamage", new StatModificationData()
                        {
                            BonusMultiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Third blessing, with Multiplier 0.1 on RangedDamage, InstanceTypeId "blessing" and its
        // own AuraDisplayId. Its Id shares the diana prefix with diana_crit_damage and
        // diana_arrow_saving further down. Nothing here links those entries; each is registered on
        // its own.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:diana_blessing",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "RangedDamage", new StatModificationData()
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            InstanceTypeId = "blessing",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_diana_blessing",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Multiplier 0.1 on Energy. Energy also gets a flat 5 from max_energy_venus and another
        // Multiplier of 0.1 from venus_blessing, each under its own Id.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:maximum_energy",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "Energy", new StatModificationData()
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 2 on EnergyRegeneration. This is a separate dictionary key from Energy, so it
        // is not merged with the Energy entries.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:energy_regeneration",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "EnergyRegeneration", new StatModificationData()
                        {
                            Additive = 2
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Builds the same Armor Additive of 1 as mars_armor; the two differ only by Id.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:armor_vulcan",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "Armor", new StatModificationData()
                        {
                            Additive = 1
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.15 on PyroDamageModifier, the same 0.15 used for the necro, water and cosmo
        // damage modifier entries.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:fire_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "PyroDamageModifier", new StatModificationData()
                        {
                            Additive = 0.15f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.05 on PyroResistance. fire_resistance_strong below uses the same key with
        // 0.15, three times this value.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:fire_resistance",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "PyroResistance", new StatModificationData()
                        {
                            Additive = 0.05f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Fourth blessing, with Multiplier 0.1 on Armor, the blessing InstanceTypeId and its own
        // AuraDisplayId.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:vulcan_blessing",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "Armor", new StatModificationData()
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            InstanceTypeId = "blessing",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_vulcan_blessing",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Multiplier 0.1 on Health. This is smaller than the 0.25 of ceres_blessing and equal to
        // the Health part of venus_blessing.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:maximum_health_vulcan",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "Health", new StatModificationData()
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.15 on PyroResistance, the larger of the two fire resistance entries.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:fire_resistance_strong",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "PyroResistance", new StatModificationData()
                        {
                            Additive = 0.15f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Fifth blessing, and the only entry whose StatsToAdd holds two keys: one aura changes
        // both Health and Energy, each by Multiplier 0.1. The collection initializer calls
        // Dictionary.Add for each pair. Listing the same key twice would therefore throw
        // ArgumentException when GetStateArgs runs, not when this list is filled.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:venus_blessing",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "Health", new StatModificationData()
                        {
                            Multiplier = 0.1f
                        }
                    },
                    {
                        "Energy", new StatModificationData()
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            InstanceTypeId = "blessing",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_venus_blessing",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.05 on AttackSpeed; attack_speed_strong later uses 0.1 on the same key.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:attack_speed",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "AttackSpeed", new StatModificationData()
                        {
                            Additive = 0.05f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.1 on ChloroResistance. The Id says nature while the key is ChloroResistance;
        // the key string, not the Id, selects the stat.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:nature_resistance",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "ChloroResistance", new StatModificationData()
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Flat Additive of 5 on Energy, written as 5f, alongside the two Multiplier entries on the
        // same key.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:max_energy_venus",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "Energy", new StatModificationData()
                        {
                            Additive = 5f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.1 on NecroResistance, the defensive counterpart key to NecroDamageModifier
        // above.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:necro_resistance",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "NecroResistance", new StatModificationData()
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.05 on PiercingDamageModifier, half the 0.1 of piercing_damage.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:piercing_damage_venus",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "PiercingDamageModifier", new StatModificationData()
                        {
                            Additive = 0.05f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.1 on AttackSpeed, twice the 0.05 of attack_speed.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:attack_speed_strong",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "AttackSpeed", new StatModificationData()
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Sixth blessing, with Multiplier 0.1 on MagicDamage, InstanceTypeId "blessing" and its
        // own AuraDisplayId. magic_damage_boost below builds the same stat change without the
        // blessing fields.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:mercury_blessing",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "MagicDamage", new StatModificationData()
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            InstanceTypeId = "blessing",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_mercury_blessing",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Additive 0.15 on AquaDamageModifier.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:water_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "AquaDamageModifier", new StatModificationData()
                        {
                            Additive = 0.15f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.02 on CritChance, smaller than the 0.03 of crit_chance.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:crit_chance_mercury",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "CritChance", new StatModificationData()
                        {
                            Additive = 0.02f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Flat Additive of 2 on MagicDamage.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:magic_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "MagicDamage", new StatModificationData()
                        {
                            Additive = 2
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Multiplier 0.1 on MagicDamage with no blessing fields. Despite the boost suffix it sets
        // Multiplier, whereas melee_bonus_boost and ranged_damage_boost set BonusMultiplier.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:magic_damage_boost",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "MagicDamage", new StatModificationData()
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });

        // Multiplier 0.1 on MeleeDamage, the same change mars_blessing makes, again without the
        // blessing fields.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:melee_damage_boost_mercury",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "MeleeDamage", new StatModificationData()
                        {
                            Multiplier = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        
        // Additive 0.15 on CosmoDamageModifier.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:cosmo_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "CosmoDamageModifier", new StatModificationData()
                        {
                            Additive = 0.15f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Additive 0.1 on CritDamage, which is a separate key from CritChance.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:diana_crit_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "CritDamage", new StatModificationData()
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        // Flat Additive of 1 on ThrowingDamage. The last entry in the method targets
        // ThrowingDamageModifier, a different key.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:ceres_flat_throwing_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "ThrowingDamage", new StatModificationData()
                        {
                            Additive = 1
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        // The only entry that does not change stats. It pairs SetCharacterFlagAuraArgs with the
        // auratype:set:character:flag type, setting Flag to arrow_not_consume_2, FlagValue1 to
        // 0.1, and a Description key. The args class and AuraTypeId differ from every other entry
        // together, so changing only one of them gives a pairing used nowhere else in this method.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:worship:diana_arrow_saving",
            GetStateArgs = _ => new SetCharacterFlagAuraArgs()
            {
                Flag = "arrow_not_consume_2",
                FlagValue1 = 0.1f,
                Description = "Worship_ArrowSaving",
            },
            AuraTypeId = "auratype:set:character:flag",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
        
        
        // Last entry, and the only Id under aura:buff: instead of aura:worship:. It adds 0.1 to
        // ThrowingDamageModifier and, being appended last, follows every worship aura in the list.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:buff:ceres_throwing_damage",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>()
                {
                    {
                        "ThrowingDamageModifier", new StatModificationData()
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true
        });
    }
}
