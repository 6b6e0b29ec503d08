/*
 * Builds the aura definitions for citizens and bosses as in-code data. One method returns a new
 * list of citizen auras, and another appends boss auras to a list the caller supplies. Each
 * citizen aura is a CitizenAuraInfo identified by an Id string. It carries a dictionary that maps
 * a stat name to a StatModificationData, which sets an Additive or a Multiplier part. Each boss
 * aura is an EntityAuraInfo whose GetStateArgs delegate builds its arguments on demand, either
 * stat changes or a bare marker. Neither method reads or keeps any state, so they can run in
 * either order.
 */
using System.Collections.Generic;
using Shared.Aura.Args;
using Shared.Models.Auras;
using Shared.Models.Stats;

namespace Shared.Data.Auras;

public partial class SharedDataSetup
{
    /// <summary>
    /// Returns every citizen aura definition as a new List on each call. Every entry and every stat
    /// dictionary is created inside the method, so a caller that edits the result does not affect
    /// the next call's result. The 34 entries come in this order: debuffs (7), buffs (5), loyalty
    /// levels (4), food (1), gifts (5), injuries (8), godly auras (3) and town watch auras (1).
    /// Nothing here checks that Ids are unique. An entry that repeats an existing Id simply becomes
    /// a second list element, and how a lookup resolves the repeat is left to whoever reads the
    /// list.
    /// </summary>
    public static List<CitizenAuraInfo> SetupCitizenAuras()
    {
        // Trait debuffs and buffs set no InstanceTypeId and no Duration. The four loyalty levels
        // share InstanceTypeId "loyalty" and the injuries share "injury". The four timed gifts
        // share "gift", while Satiated gets its own "gift:food_cost_reduction" even though its
        // Type is also Gift. Durations are written as products: the wine aura uses 20 * 60 and
        // each injury uses 60 * 20, both 1200. The three good gifts use 60 * 60 * 4 = 14400, four
        // times the 60 * 60 = 3600 of Hostile Gift. An entry with no Duration keeps whatever
        // default the property has.
        List<CitizenAuraInfo> auras =
        [
            #region Debuffs

            new CitizenAuraInfo
            {
                // Ids follow the form "citizen_aura:<group>:<key>". The debuff and buff regions
                // pair on the keys expertise, efficiency, experience, loyalty and happiness; food
                // and anxiety have no buff counterpart. The debuffs leave IsBuff unset, while
                // every buff sets it to true. The paired values are not mirror images: Sloppy -2
                // against Meticulous +3, Tentative -2 against Quick +4, Disloyal -0.5 against
                // Impressionable +0.3, Unfocused -0.3 against Focused +0.3, and Depressed -3
                // against Excited +3. Anxiety is the only debuff that changes two stats:
                // Citizen_Happiness -2 and Citizen_LoyaltyGain -0.2.
                Id = "citizen_aura:debuff:food",
                Type = CitizenAuraType.Trait,
                Name = "Gluttonous",
                Icon = "food",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_FoodCost",
                        new StatModificationData
                        {
                            Additive = 5
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:debuff:expertise",
                Type = CitizenAuraType.Trait,
                Name = "Sloppy",
                Icon = "hand",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Expertise",
                        new StatModificationData
                        {
                            Additive = -2
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:debuff:efficiency",
                Type = CitizenAuraType.Trait,
                Name = "Tentative",
                Icon = "dotdotdot",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Efficiency",
                        new StatModificationData
                        {
                            Additive = -2
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:debuff:experience",
                Type = CitizenAuraType.Trait,
                Name = "Unfocused",
                Icon = "sleep",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_ExperienceGain",
                        new StatModificationData
                        {
                            Additive = -0.3f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:debuff:loyalty",
                Type = CitizenAuraType.Trait,
                Name = "Disloyal",
                Icon = "face_spark",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_LoyaltyGain",
                        new StatModificationData
                        {
                            Additive = -0.5f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:debuff:happiness",
                Type = CitizenAuraType.Trait,
                Name = "Depressed",
                Icon = "happiness",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = -3
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:debuff:anxiety",
                Type = CitizenAuraType.Trait,
                Name = "Anxiety",
                Icon = "scream",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = -2
                        }
                    },
                    {
                        "Citizen_LoyaltyGain",
                        new StatModificationData
                        {
                            Additive = -0.2f
                        }
                    }
                }
            },

            #endregion

            #region Buffs

            new CitizenAuraInfo
            {
                Id = "citizen_aura:buff:expertise",
                IsBuff = true,
                Type = CitizenAuraType.Trait,
                Name = "Meticulous",
                Icon = "hand_point_up",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Expertise",
                        new StatModificationData
                        {
                            Additive = 3
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:buff:efficiency",
                IsBuff = true,
                Type = CitizenAuraType.Trait,
                Name = "Quick",
                Icon = "ui:movement_speed",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Efficiency",
                        new StatModificationData
                        {
                            Additive = 4
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:buff:experience",
                IsBuff = true,
                Type = CitizenAuraType.Trait,
                Name = "Focused",
                Icon = "scroll:white",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_ExperienceGain",
                        new StatModificationData
                        {
                            Additive = 0.3f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:buff:loyalty",
                IsBuff = true,
                Type = CitizenAuraType.Trait,
                Name = "Impressionable",
                Icon = "worship",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_LoyaltyGain",
                        new StatModificationData
                        {
                            Additive = 0.3f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:buff:happiness",
                IsBuff = true,
                Type = CitizenAuraType.Trait,
                Name = "Excited",
                Icon = "happiness",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = 3
                        }
                    }
                }
            },

            #endregion

            #region Loyalty

            new CitizenAuraInfo
            {
                Id = "citizen_aura:loyalty:1",
                IsBuff = true,
                Type = CitizenAuraType.Loyalty,
                InstanceTypeId = "loyalty",
                Name = "Loyalty - Level 1",
                Icon = "stars",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = 1
                        }
                    },
                    {
                        "Citizen_ExperienceGain",
                        new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:loyalty:2",
                IsBuff = true,
                Type = CitizenAuraType.Loyalty,
                InstanceTypeId = "loyalty",
                Name = "Loyalty - Level 2",
                Icon = "stars",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = 2
                        }
                    },
                    {
                        "Citizen_Expertise",
                        new StatModificationData
                        {
                            Additive = 0.5f
                        }
                    },
                    {
                        "Citizen_ExperienceGain",
                        new StatModificationData
                        {
                            Additive = 0.15f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:loyalty:3",
                IsBuff = true,
                Type = CitizenAuraType.Loyalty,
                InstanceTypeId = "loyalty",
                Name = "Loyalty - Level 3",
                Icon = "stars",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = 2.5f
                        }
                    },
                    {
                        "Citizen_Expertise",
                        new StatModificationData
                        {
                            Additive = 1
                        }
                    },
                    {
                        "Citizen_ExperienceGain",
                        new StatModificationData
                        {
                            Additive = 0.2f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:loyalty:4",
                IsBuff = true,
                Type = CitizenAuraType.Loyalty,
                InstanceTypeId = "loyalty",
                Name = "Loyalty - Level 4",
                Icon = "stars",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = 3
                        }
                    },
                    {
                        "Citizen_Expertise",
                        new StatModificationData
                        {
                            Additive = 1
                        }
                    },
                    {
                        "Citizen_ExperienceGain",
                        new StatModificationData
                        {
                            Additive = 0.3f
                        }
                    }
                }
            },

            #endregion

            #region Food

            new CitizenAuraInfo
            {
                Id = "citizen_aura:wine:0",
                IsBuff = true,
                Type = CitizenAuraType.Food,
                InstanceTypeId = "food",
                Name = "High Spirits",
                Icon = "spirit",
                Duration = 20 * 60,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = 2
                        }
                    },
                    {
                        "Citizen_LoyaltyGain",
                        new StatModificationData
                        {
                            Additive = 0.05f
                        }
                    },
                    {
                        "Citizen_Efficiency",
                        new StatModificationData
                        {
                            Additive = -1
                        }
                    }
                }
            },

            #endregion

            #region Gifts 

            new CitizenAuraInfo
            {
                Id = "citizen_aura:gift:0",
                IsBuff = true,
                Type = CitizenAuraType.Gift,
                InstanceTypeId = "gift",
                Name = "Nice Gift",
                Icon = "happiness",
                Duration = 60 * 60 * 4,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = 1
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:gift:1",
                IsBuff = true,
                Type = CitizenAuraType.Gift,
                InstanceTypeId = "gift",
                Name = "Great Gift",
                Icon = "happiness",
                Duration = 60 * 60 * 4,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = 1
                        }
                    },
                    {
                        "Citizen_LoyaltyGain",
                        new StatModificationData
                        {
                            Additive = 0.5f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:gift:2",
                IsBuff = true,
                Type = CitizenAuraType.Gift,
                InstanceTypeId = "gift",
                Name = "Beautiful Gift",
                Icon = "happiness",
                Duration = 60 * 60 * 4,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = 2
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:gift:bad",
                IsBuff = false,
                Type = CitizenAuraType.Gift,
                InstanceTypeId = "gift",
                Name = "Hostile Gift",
                Icon = "happiness",
                Duration = 60 * 60,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData
                        {
                            Additive = -1
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:gift:food_cost_reduction",
                IsBuff = true,
                Type = CitizenAuraType.Gift,
                InstanceTypeId = "gift:food_cost_reduction",
                Name = "Satiated",
                Icon = "food",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_FoodCost",
                        new StatModificationData()
                        {
                            Multiplier = -0.2f
                        }
                    }
                }
            },

            #endregion

            #region Injuries

            new CitizenAuraInfo
            {
                Id = "citizen_aura:injury:broken_arm",
                IsBuff = false,
                Type = CitizenAuraType.Injury,
                InstanceTypeId = "injury",
                Name = "Broken Arm",
                Icon = "arm",
                Duration = 60 * 20,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Efficiency",
                        new StatModificationData()
                        {
                            Multiplier = -0.50f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:injury:broken_leg",
                IsBuff = false,
                Type = CitizenAuraType.Injury,
                InstanceTypeId = "injury",
                Name = "Broken Leg",
                Icon = "leg",
                Duration = 60 * 20,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Efficiency",
                        new StatModificationData()
                        {
                            Multiplier = -0.30f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:injury:concussion",
                IsBuff = false,
                Type = CitizenAuraType.Injury,
                InstanceTypeId = "injury",
                Name = "Concussion",
                Icon = "head",
                Duration = 60 * 20,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_ExperienceGain",
                        new StatModificationData()
                        {
                            Multiplier = -0.50f
                        }
                    },
                    {
                        "Citizen_Expertise",
                        new StatModificationData()
                        {
                            Multiplier = -0.50f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:injury:tetanus",
                IsBuff = false,
                Type = CitizenAuraType.Injury,
                InstanceTypeId = "injury",
                Name = "Tetanus",
                Icon = "ear",
                Duration = 60 * 20,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData()
                        {
                            Multiplier = -0.25f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:injury:tinnitus",
                IsBuff = false,
                Type = CitizenAuraType.Injury,
                InstanceTypeId = "injury",
                Name = "Tinnitus",
                Icon = "ear",
                Duration = 60 * 20,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData()
                        {
                            Multiplier = -0.50f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:injury:wounded_eye",
                IsBuff = false,
                Type = CitizenAuraType.Injury,
                InstanceTypeId = "injury",
                Name = "Wounded Eye",
                Icon = "eye",
                Duration = 60 * 20,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Efficiency",
                        new StatModificationData()
                        {
                            Multiplier = -0.50f
                        }
                    },
                    {
                        "Citizen_Expertise",
                        new StatModificationData()
                        {
                            Multiplier = -0.25f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:injury:broken_rib",
                IsBuff = false,
                Type = CitizenAuraType.Injury,
                InstanceTypeId = "injury",
                Name = "Broken Rib",
                Icon = "chest",
                Duration = 60 * 20,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Efficiency",
                        new StatModificationData()
                        {
                            Multiplier = -0.25f
                        }
                    },
                    {
                        "Citizen_ExperienceGain",
                        new StatModificationData()
                        {
                            Multiplier = -0.25f
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:injury:infected_wound",
                IsBuff = false,
                Type = CitizenAuraType.Injury,
                InstanceTypeId = "injury",
                Name = "Infected Wound",
                Icon = "bleed",
                Duration = 60 * 20,
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_FoodCost",
                        new StatModificationData()
                        {
                            Additive = 1f
                        }
                    },
                    {
                        "Citizen_Happiness",
                        new StatModificationData()
                        {
                            Multiplier = -0.25f
                        }
                    }
                }
            },


            #endregion

            #region Godly Auras

            new CitizenAuraInfo
            {
                Id = "citizen_aura:buff:cornucopia",
                IsBuff = true,
                Type = CitizenAuraType.Trait,
                InstanceTypeId = "cornucopia",
                Name = "Cornucopia",
                Icon = "cornucopia",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_FoodCost",
                        new StatModificationData()
                        {
                            Multiplier = -1
                        }
                    }
                }
            },


            new CitizenAuraInfo
            {
                Id = "citizen_aura:buff:venus_embrace",
                IsBuff = true,
                Type = CitizenAuraType.Default,
                InstanceTypeId = "venus_embrace",
                Name = "Venus' Embrace",
                Icon = "ui:health",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Efficiency",
                        new StatModificationData()
                        {
                            Additive = 2
                        }
                    }
                }
            },
            new CitizenAuraInfo
            {
                Id = "citizen_aura:buff:venus_citizen_expertise",
                IsBuff = true,
                Type = CitizenAuraType.Default,
                InstanceTypeId = "venus_citizen_expertise",
                Name = "Prosperous Ideals",
                Icon = "spirit_luck",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Expertise",
                        new StatModificationData()
                        {
                            Additive = 1
                        }
                    }
                }
            },


            #endregion

            #region Town Watch Auras

            new CitizenAuraInfo
            {
                Id = "citizen_aura:buff:town_defence",
                IsBuff = true,
                Type = CitizenAuraType.Default,
                InstanceTypeId = "town_defence",
                Name = "Well Defended",
                Icon = "ui:town_defence",
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "Citizen_Happiness",
                        new StatModificationData()
                        {
                            Additive = 1
                        }
                    },
                    {
                        "Armor",
                        new StatModificationData()
                        {
                            Additive = 20
                        }
                    },
                    {
                        "MagicResistance",
                        new StatModificationData()
                        {
                            Additive = 20
                        }
                    }
                }
            },

            #endregion
        ];

        // The loyalty tiers rise from level 1 to level 4. Citizen_Happiness goes 1, 2, 2.5, 3 and
        // Citizen_ExperienceGain goes 0.1, 0.15, 0.2, 0.3. Citizen_Expertise is absent at level 1,
        // then goes 0.5, 1, 1, so level 4 differs from level 3 only by +0.5 happiness and +0.1
        // experience gain. Injuries use only Multiplier parts, except Infected Wound's Additive 1
        // on Citizen_FoodCost. Cornucopia sets the Citizen_FoodCost Multiplier to -1. Well
        // Defended is the only citizen aura that also writes Armor and MagicResistance, and the
        // boss auras below use those two keys as well.
        return auras;
    }

    /// <summary>
    /// Appends to the caller's list instead of returning a new one, so any entries already in the
    /// list stay ahead of the four added here: one for the cyclops and three for the satyr boss. A
    /// null list throws on the first Add. Calling the method twice adds each entry twice, because
    /// List.Add does not check for duplicates. Each GetStateArgs lambda ignores its parameter and
    /// builds a new args object, with a new stat dictionary, on every invocation. As a result, two
    /// aura instances made from the same definition never share one dictionary.
    /// </summary>
    public static void SetupBossEntityAuras(List<EntityAuraInfo> auras)
    {
        #region Cyclops

        // The cyclops hand aura adds the same Additive 0.92 to nine resistance stats: True,
        // Bludgeoning, Piercing, Slashing, Pyro, Aqua, Chloro, Cosmo and Necro. The value is
        // written once per key, so changing it means editing all nine places. It is the only boss
        // aura in this method whose args set a Duration, 8.1f. It is also the only one that uses
        // AuraStatusTypeId "status:system", while the satyr entries use "status:other_aura_type".
        // Its InstanceTypeId "armor" is plain, whereas the others use a boss-specific
        // InstanceTypeId.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:cyclops_hand:armor",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "TrueResistance",
                        new StatModificationData()
                        {
                            Additive = 0.92f
                        }
                    },
                    {
                        "BludgeoningResistance",
                        new StatModificationData()
                        {
                            Additive = 0.92f
                        }
                    },
                    {
                        "PiercingResistance",
                        new StatModificationData()
                        {
                            Additive = 0.92f
                        }
                    },
                    {
                        "SlashingResistance",
                        new StatModificationData()
                        {
                            Additive = 0.92f
                        }
                    },
                    {
                        "PyroResistance",
                        new StatModificationData()
                        {
                            Additive = 0.92f
                        }
                    },
                    {
                        "AquaResistance",
                        new StatModificationData()
                        {
                            Additive = 0.92f
                        }
                    },
                    {
                        "ChloroResistance",
                        new StatModificationData()
                        {
                            Additive = 0.92f
                        }
                    },
                    {
                        "CosmoResistance",
                        new StatModificationData()
                        {
                            Additive = 0.92f
                        }
                    },
                    {
                        "NecroResistance",
                        new StatModificationData()
                        {
                            Additive = 0.92f
                        }
                    }
                },
                Duration = 8.1f
            },
            InstanceTypeId = "armor",
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:system",
            IsBuff = true,
        });

        #endregion

        #region Satyr Boss

        // The enraged aura raises AttackSpeed, MeleeDamage and SlashingDamageModifier by
        // Multiplier 0.25 each, and lowers Armor and MagicResistance by Multiplier -0.25 each.
        // Five stats change under this one aura, three upward and two downward. Its args set no
        // Duration, unlike the cyclops entry, so the args type's default applies. It is flagged
        // IsBuff true despite its two negative parts. Unlike the two marker entries that follow
        // it, it leaves DoNotSave unset. All three satyr entries share the AuraStatusTypeId
        // "status:other_aura_type".
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:boss:satyr_boss:enraged",
            GetStateArgs = _ => new StatsChangeAuraArgs()
            {
                StatsToAdd = new Dictionary<string, StatModificationData>
                {
                    {
                        "AttackSpeed",
                        new StatModificationData()
                        {
                            Multiplier = 0.25f
                        }
                    },
                    {
                        "MeleeDamage",
                        new StatModificationData()
                        {
                            Multiplier = 0.25f
                        }
                    },
                    {
                        "SlashingDamageModifier",
                        new StatModificationData()
                        {
                            Multiplier = 0.25f
                        }
                    },
                    {
                        "Armor",
                        new StatModificationData()
                        {
                            Multiplier = -0.25f
                        }
                    },
                    {
                        "MagicResistance",
                        new StatModificationData()
                        {
                            Multiplier = -0.25f
                        }
                    }
                }
            },
            AuraTypeId = "auratype:stats_change",
            InstanceTypeId = "satyr_boss_enraged",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // This is a marker aura built from SimpleAuraArgs, which carries no stat changes, so it
        // only exists to be shown through its AuraDisplayId. DoNotSave is true here and on the
        // entry below, and on no other boss aura in this method. IsBuff is false, unlike the other
        // boss auras.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:boss:satyr_boss:targeted_circle",
            GetStateArgs = _ => new SimpleAuraArgs(),
            AuraDisplayId = "aura_display_satyr_boss_targeted_circle",
            AuraTypeId = "auratype:simple_aura",
            InstanceTypeId = "satyr_boss_targeted_circle",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = false,
            DoNotSave = true,
        });

        // The skull marker, the twin of the circle marker above. Like its twin, it carries
        // DoNotSave, has no stats and reports IsBuff as false.
        auras.Add(new EntityAuraInfo()
        {
            Id = "aura:boss:satyr_boss:targeted_skull",
            GetStateArgs = _ => new SimpleAuraArgs(),
            AuraDisplayId = "aura_display_satyr_boss_targeted_skull",
            AuraTypeId = "auratype:simple_aura",
            InstanceTypeId = "satyr_boss_targeted_skull",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = false,
            DoNotSave = true,
        });

        #endregion
    }
}
