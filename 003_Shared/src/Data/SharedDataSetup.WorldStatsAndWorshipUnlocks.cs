/*
 * Builds three static data tables for the game's world-level systems. The first lists world stats:
 * each has an Id, a display name, an icon key, a display format, a declared range and a default
 * value. The second lists worship auras, and each aura changes one world stat through a dictionary
 * keyed by that stat's Id string. The third gathers worship unlocks from six god-specific setup
 * classes into one list. Only the shared Id strings tie the auras to the stats, so nothing at
 * compile time checks that they still match. Each method builds and returns a new list on every
 * call and keeps no state between calls.
 */
using System.Collections.Generic;
using Shared.Data.Worship;
using Shared.Models.Gods;
using Shared.Models.Stats;

namespace Shared.Data;

public partial class SharedDataSetup
{
    /// <summary>
    /// Returns a new list of 29 world stat descriptions, one per Id. Every entry sets Flags to
    /// StatFlags.All, StatType to StatType.World, IsPercentage to true and StringFormat to "P0".
    /// The entries follow three shapes. Multipliers have a default of 1, such as growth speed,
    /// experience gains and spawn rates. Chances have a default of 0 and a maximum of 1, such as
    /// harvest, mushrooms, wild seeds and arrow saving. Resistances have a default of 0, a maximum
    /// of 1 and a minimum of -100. A few entries break these shapes: the sell price, the vendor
    /// price and road movement.
    /// </summary>
    public static List<StatDescription> SetupWorldStats()
    {
        // The list is filled in source order, so an Id can appear twice without any error here.
        // Keep each Id unique by hand. The "P0" format is the standard .NET percent format with no
        // decimals: it multiplies the value by 100 and rounds. A default of 1 therefore shows as
        // about 100 %, 0.2 shows as 20 %, and 0.05 shows as 5 % (spacing and symbol depend on
        // culture). A MaxValue of 99999 acts as a very high ceiling for multipliers that have no
        // real upper limit.
        return new List<StatDescription>
        {
            new()
            {
                // The aura dictionaries in SetupWorldStatAuras name this stat by this exact
                // string. If an Id changes, the matching aura key must change with it. Three stats
                // have no aura: WorldStats_HostileSpawn, WorldStats_SellingFactor and
                // WorldStats_DamageModifier. The other 26 are each named by exactly one aura. Odd
                // ranges to keep in mind: the selling factor defaults to 0.2 with a ceiling of 0.6
                // (20 % to 60 %). The vendor price has a floor of 0.8, which is above 0. Road
                // movement runs from -4 to 4 around a default of 0.
                Id = "WorldStats_CropHarvestBonusChance",
                Name = "Crop harvest",
                Flags = StatFlags.All,
                Icon = "wheat",
                StringFormat = "P0",
                MaxValue = 1,
                MinValue = 0,
                DefaultValue = 0,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_CropGrowthModifier",
                Name = "Crop growth speed",
                Flags = StatFlags.All,
                Icon = "farmstead",
                StringFormat = "P0",
                MaxValue = 10,
                MinValue = 0,
                DefaultValue = 1,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_HostileSpawn",
                Name = "Hostiles spawn rate",
                Flags = StatFlags.All,
                Icon = "skull",
                StringFormat = "P0",
                MaxValue = 10,
                MinValue = 0,
                DefaultValue = 1,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_SellingFactor",
                Name = "Sell price",
                Flags = StatFlags.All,
                Icon = "sell",
                StringFormat = "P0",
                MaxValue = 0.6f,
                MinValue = 0,
                DefaultValue = 0.2f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_VendorPriceFactor",
                Name = "Vendor price",
                Flags = StatFlags.All,
                Icon = "money:2",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.8f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_RoadMovementBonus",
                Name = "Road movement speed",
                Flags = StatFlags.All,
                Icon = "ui:agility",
                StringFormat = "P0",
                MaxValue = 4,
                MinValue = -4f,
                DefaultValue = 0,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_DamageModifier",
                Name = "Damage modifier",
                Flags = StatFlags.All,
                Icon = "sword",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_BakerExperienceModifier",
                Name = "Baker experience gain",
                Flags = StatFlags.All,
                Icon = "scroll:white",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_FarmerExperienceModifier",
                Name = "Farmer experience gain",
                Flags = StatFlags.All,
                Icon = "scroll:white",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_LeatherworkerExperienceModifier",
                Name = "Leatherworker experience gain",
                Flags = StatFlags.All,
                Icon = "scroll:white",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_MerchantExperienceModifier",
                Name = "Merchant experience gain",
                Flags = StatFlags.All,
                Icon = "scroll:white",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_CarpenterExperienceModifier",
                Name = "Carpenter experience gain",
                Flags = StatFlags.All,
                Icon = "scroll:white",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_BlacksmithExperienceModifier",
                Name = "Blacksmith experience gain",
                Flags = StatFlags.All,
                Icon = "scroll:white",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_WildlifeSpawnRate",
                Name = "Wildlife spawn",
                Flags = StatFlags.All,
                Icon = "mouse",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_WildCropsSeedBonusChance",
                Name = "Seeds from wild crops",
                Flags = StatFlags.All,
                Icon = "pouch_dry",
                StringFormat = "P0",
                MaxValue = 1f,
                MinValue = 0f,
                DefaultValue = 0f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_CitizenHungerPenalty",
                Name = "Citizen hunger penalty",
                Flags = StatFlags.All,
                Icon = "ui:citizen_food_penalty",
                StringFormat = "P0",
                MaxValue = 99999f,
                MinValue = 0f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_MushroomBonusChance",
                Name = "Mushrooms",
                Flags = StatFlags.All,
                Icon = "mushroom:black",
                StringFormat = "P0",
                MaxValue = 1f,
                MinValue = 0f,
                DefaultValue = 0f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_TownDefenceModifier",
                Name = "Total town defence",
                Flags = StatFlags.All,
                Icon = "ui:town_defence",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_BallistaConsumeNoArrow",
                Name = "Scorpio arrow saving",
                Flags = StatFlags.All,
                Icon = "arrow",
                StringFormat = "P0",
                MaxValue = 1f,
                MinValue = 0,
                DefaultValue = 0f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_ArmamentsDamageResistance",
                Name = "Catapult and Scorpio damage resistance",
                Flags = StatFlags.All,
                Icon = "shield",
                StringFormat = "P0",
                MaxValue = 1f,
                MinValue = -100f,
                DefaultValue = 0f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_ArmamentsDamageModifier",
                Name = "Catapult and Scorpio damage",
                Flags = StatFlags.All,
                Icon = "critical_hit",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_RaidsSpawnRateModifier",
                Name = "Chance for raids",
                Flags = StatFlags.All,
                Icon = "sword",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_TradeRouteSpeed",
                Name = "Trade Routes speed",
                Flags = StatFlags.All,
                Icon = "wooden_cart",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_CitizenGiftingModifier",
                Name = "Citizen loyalty from gifts",
                Flags = StatFlags.All,
                Icon = "stars",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_CitizenDamageResistance",
                Name = "Citizen damage resistance",
                Flags = StatFlags.All,
                Icon = "ui:health",
                StringFormat = "P0",
                MaxValue = 1f,
                MinValue = -100f,
                DefaultValue = 0f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_DoliumSpeedModifier",
                Name = "Dolium speed",
                Flags = StatFlags.All,
                Icon = "cog",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_MaxBuildingAppealModifier",
                Name = "Max building appeal",
                Flags = StatFlags.All,
                Icon = "building_appeal",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_WallDamageResistance",
                Name = "Wall damage resistance",
                Flags = StatFlags.All,
                Icon = "wall_wood",
                StringFormat = "P0",
                MaxValue = 1f,
                MinValue = -100f,
                DefaultValue = 0f,
                IsPercentage = true,
                StatType = StatType.World,
            },
            new()
            {
                Id = "WorldStats_FurnaceBurningModifier",
                Name = "Furnace fuel consumption",
                Flags = StatFlags.All,
                Icon = "fire",
                StringFormat = "P0",
                MaxValue = 99999,
                MinValue = 0.01f,
                DefaultValue = 1f,
                IsPercentage = true,
                StatType = StatType.World,
            },
        };
    }

    /// <summary>
    /// Returns a new list of 26 worship auras. Each aura holds exactly one dictionary entry, and
    /// that entry sets only the Additive field of StatModificationData, so any other field keeps
    /// its default. The values are positive except for four that lower a stat: furnace fuel
    /// consumption (-0.50), raid chance (-0.25), citizen hunger penalty (-0.25) and vendor price
    /// (-0.05). Read as a plain sum against the declared defaults, cheaper prices takes the vendor
    /// price from 1 to 0.95 (95 %), still above its 0.8 floor. The wall aura takes wall resistance
    /// from 0 to 0.25 (25 %).
    /// </summary>
    public static List<WorldStatAuraInfo> SetupWorldStatAuras()
    {
        // This collection expression builds a List<WorldStatAuraInfo> because of the method's
        // return type. The auras are not in the same order as the stats in SetupWorldStats, so do
        // not pair entries across the two lists by position. Match them by key instead. Worked
        // sums against defaults: crop growth 1 + 0.50 = 1.5 (150 %), within its maximum of 10. The
        // harvest chance rises from 0 to 0.10 and the mushroom chance from 0 to 0.30, both below
        // their maximum of 1.
        return
        [
            new WorldStatAuraInfo
            {
                // Every aura Id here starts with "world_aura:worship:", and one of them, the
                // wildlife spawn rate aura, ends in ":0". Keep the strings exactly as they are,
                // because they are the aura's identity. The nested dictionary uses
                // collection-initializer syntax, which calls Add for each pair. A second pair with
                // the same stat key would throw an ArgumentException as soon as this list is
                // built. To change two stats from one aura, add a second distinct key to the same
                // dictionary.
                Id = "world_aura:worship:longer_lasting_furnaces",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_FurnaceBurningModifier",
                        new StatModificationData
                        {
                            Additive = -0.50f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:blacksmith:experience",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_BlacksmithExperienceModifier",
                        new StatModificationData
                        {
                            Additive = 0.20f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:wall_health",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_WallDamageResistance",
                        new StatModificationData
                        {
                            Additive = 0.25f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:carpenter:experience",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_CarpenterExperienceModifier",
                        new StatModificationData
                        {
                            Additive = 0.20f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:max_building_appeal",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_MaxBuildingAppealModifier",
                        new StatModificationData
                        {
                            Additive = 0.10f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:dolium_speed",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_DoliumSpeedModifier",
                        new StatModificationData
                        {
                            Additive = 0.25f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:citizen_health",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_CitizenDamageResistance",
                        new StatModificationData
                        {
                            Additive = 0.25f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:gifting_bonus",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_CitizenGiftingModifier",
                        new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:merchant:experience",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_MerchantExperienceModifier",
                        new StatModificationData
                        {
                            Additive = 0.2f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:trading_post_speed",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_TradeRouteSpeed",
                        new StatModificationData
                        {
                            Additive = 0.20f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:ballista_catapult_damage",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_ArmamentsDamageModifier",
                        new StatModificationData
                        {
                            Additive = 0.20f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:reduced_raids",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_RaidsSpawnRateModifier",
                        new StatModificationData
                        {
                            Additive = -0.25f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:ballista_catapult_health",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_ArmamentsDamageResistance",
                        new StatModificationData
                        {
                            Additive = 0.50f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:ballista_consume_no_arrow",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_BallistaConsumeNoArrow",
                        new StatModificationData
                        {
                            Additive = 0.25f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:town_defence_multiplier",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_TownDefenceModifier",
                        new StatModificationData
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:mushroom_bonus_amount",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_MushroomBonusChance",
                        new StatModificationData
                        {
                            Additive = 0.30f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:citizen_hunger_penalty",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_CitizenHungerPenalty",
                        new StatModificationData
                        {
                            Additive = -0.25f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:wild_crops_seed_amount",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_WildCropsSeedBonusChance",
                        new StatModificationData
                        {
                            Additive = 0.50f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:leatherworker:experience",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_LeatherworkerExperienceModifier",
                        new StatModificationData
                        {
                            Additive = 0.20f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:wildlife_spawn_rate:0",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_WildlifeSpawnRate",
                        new StatModificationData
                        {
                            Additive = 0.10f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:farmer:experience",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_FarmerExperienceModifier",
                        new StatModificationData
                        {
                            Additive = 0.20f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:baker:experience",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_BakerExperienceModifier",
                        new StatModificationData
                        {
                            Additive = 0.20f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:harvest",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_CropHarvestBonusChance",
                        new StatModificationData
                        {
                            Additive = 0.10f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:growth_speed",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_CropGrowthModifier",
                        new StatModificationData
                        {
                            Additive = 0.50f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:roads_boost",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_RoadMovementBonus",
                        new StatModificationData
                        {
                            Additive = 0.05f
                        }
                    }
                }
            },
            new WorldStatAuraInfo
            {
                Id = "world_aura:worship:cheaper_prices",
                ModificationData = new Dictionary<string, StatModificationData>
                {
                    {
                        "WorldStats_VendorPriceFactor",
                        new StatModificationData
                        {
                            Additive = -0.05f
                        }
                    }
                }
            },
        ];
    }

    /// <summary>
    /// Builds the full list of worship unlocks by handing one shared list to the Setup method of
    /// six god-specific worship classes. The calls run in a fixed order: Ceres, Diana, Mars,
    /// Mercury, Venus, Vulcan. Whatever each Setup places into the list therefore lands after the
    /// entries of the classes called before it. Each class is created, used once and dropped, so no
    /// worship object outlives this call. A new set of worships only reaches the result if another
    /// Setup call is added to this sequence.
    /// </summary>
    public static List<WorshipUnlock> SetupWorshipUnlocks()
    {
        // The list starts empty and is filled only by the Setup calls below. Each call works on
        // this same instance rather than returning its own list, so the result holds every class's
        // additions together. Any check for duplicate unlocks across classes would have to happen
        // in the Setup methods or after this method returns.
        var result = new List<WorshipUnlock>();

        (new CeresWorships()).Setup(result);
        (new DianaWorships()).Setup(result);
        (new MarsWorships()).Setup(result);
        (new MercuryWorships()).Setup(result);
        (new VenusWorships()).Setup(result);
        (new VulcanWorships()).Setup(result);

        // Returns the same list instance the six Setup calls worked on. If none of them added
        // anything, the caller gets an empty list rather than null.
        return result;
    }
}
