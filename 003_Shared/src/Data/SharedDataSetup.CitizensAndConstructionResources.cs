/*
 * Builds the fixed game data for citizens and construction materials as newly allocated lists:
 * citizen backgrounds that value certain items, item requests tied to the god mercury,
 * descriptions of citizen stats, and construction resources linked to entity guids. Each static
 * method creates new objects on every call and reads no state shared with the others, so they can
 * be called in any order and callers can change the result freely. Items are named by
 * colon-separated string ids such as "food:wine" or "gem:sapphire". The resource list reads its
 * guids from EntityIds, so those ids must be set up by the time it runs.
 */
using Calratec;
using Shared.Models.Citizens;
using Shared.Models.Stats;
using Shared.Models.Entities;
using Shared.Text;
using Shared.Models.Construction;

namespace Shared.Data
{
    /// <summary>
    /// This class populates lists of objects used throughout the engine.
    /// </summary>
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Returns five citizen backgrounds, Aristocrat, Hunter, Researcher, Farmer and Artisan, in
        /// that order. Each one gets its own empty HateItemIds set, so no background dislikes any
        /// item. All five share one table of favored item values.
        /// </summary>
        public static List<CitizenBackgroundData> SetupCitizenBackgrounds()
        {
            // Base value for gems. Every gem entry below is a multiple of it, so changing this one
            // number rescales all gem values together.
            float gem = 40f;
            // Base value for drinks and other food-category items. As with gem, each food entry is
            // this value times a fixed factor.
            float food = 10f;
            // Maps item id to value, derived from the two bases. With gem = 40 this gives amethyst
            // 40, sapphire 80, emerald 120, ruby 200 and diamond 4000. With food = 10 it gives
            // beer 10, wine 20, mead 30 and piracium 60. Mead is listed before wine but is worth
            // more. Key order has no effect on lookups. A repeated key in this initializer would
            // throw ArgumentException when the method runs.
            var goodItemsIdsAndValues = new Dictionary<string, float>
            {
                { "gem:amethyst", gem },
                { "gem:sapphire", gem * 2f },
                { "gem:emerald", gem * 3f },
                { "gem:ruby", gem * 5f },
                { "gem:diamond", gem * 100f },

                { "food:beer", food },
                { "food:mead", food * 3f },
                { "food:wine", food * 2f },
                { "food:piracium", food * 6f },
            };

            // Every background is given the same dictionary instance, not a copy. Adding, removing
            // or changing an entry through any one background changes it for all five in this
            // list. A later call builds a new dictionary, so separate calls do not share it.
            return new List<CitizenBackgroundData>
            {
                new CitizenBackgroundData { Id = "Aristocrat", HateItemIds = new HashSet<string>(), SpecialGoodItemIdsAndValues = goodItemsIdsAndValues },
                new CitizenBackgroundData { Id = "Hunter", HateItemIds = new HashSet<string>(), SpecialGoodItemIdsAndValues = goodItemsIdsAndValues },
                new CitizenBackgroundData { Id = "Researcher", HateItemIds = new HashSet<string>(), SpecialGoodItemIdsAndValues = goodItemsIdsAndValues  },
                new CitizenBackgroundData { Id = "Farmer", HateItemIds = new HashSet<string>(), SpecialGoodItemIdsAndValues = goodItemsIdsAndValues  },
                new CitizenBackgroundData { Id = "Artisan", HateItemIds = new HashSet<string>(), SpecialGoodItemIdsAndValues = goodItemsIdsAndValues  },
            };
        }

        /// <summary>
        /// Returns eight requests in which a citizen asks for an item. Fulfilling a request grants
        /// a mercury worship trinket and loyalty. There are two requests per tier, for tiers 0 to
        /// 3. LoyaltyGain rises by 50 for each tier: 50, 100, 150 and 200.
        /// </summary>
        public static List<CitizenRequestData> SetupCitizenRequests()
        {
            // RewardItemId ends with the tier number for tiers 0 to 2. The tier 3 entries reuse
            // the "trinket:mercury:worship:2" id used by tier 2. ItemId values such as "food:wine"
            // and "gem:sapphire" are spelled the same way as keys in the background value table.
            return new List<CitizenRequestData>
            {
                new CitizenRequestData
                {
                    // Request ids follow the pattern "tier:{Tier}:{GodId}:{item}". Here that gives
                    // tier 0, god mercury, item apple. The Tier and GodId fields repeat the same
                    // parts, so editing one without the other leaves the id and the fields out of
                    // step.
                    Id = "tier:0:mercury:apple",
                    DisplayStringId = CitizenRequestStringId.GodToldMeIShouldGet,
                    Tier = 0,
                    ItemId = "food:apple",
                    RewardItemId = "trinket:mercury:worship:0",
                    GodId = "mercury",
                    LoyaltyGain = 50,
                },
                new CitizenRequestData
                {
                    Id = "tier:0:mercury:blackberry",
                    DisplayStringId =  CitizenRequestStringId.DoYouHaveAny,
                    Tier = 0,
                    ItemId = "food:berry:blackberry",
                    RewardItemId = "trinket:mercury:worship:0",
                    GodId = "mercury",
                    LoyaltyGain = 50,
                },
                new CitizenRequestData
                {
                    Id = "tier:1:mercury:wine",
                    DisplayStringId = CitizenRequestStringId.ISeemToHaveLostMy,
                    Tier = 1,
                    ItemId = "food:wine",
                    RewardItemId = "trinket:mercury:worship:1",
                    GodId = "mercury",
                    LoyaltyGain = 100,
                },
                new CitizenRequestData
                {
                    Id = "tier:1:mercury:apricot",
                    DisplayStringId = CitizenRequestStringId.IfYouRunIntoAny,
                    Tier = 1,
                    ItemId = "food:apricot",
                    RewardItemId = "trinket:mercury:worship:1",
                    GodId = "mercury",
                    LoyaltyGain = 100,
                },
                new CitizenRequestData
                {
                    Id = "tier:2:mercury:ember_cloth",
                    DisplayStringId = CitizenRequestStringId.TryingToGetMyHandsOn,
                    Tier = 2,
                    ItemId = "material:ember_cloth",
                    RewardItemId = "trinket:mercury:worship:2",
                    GodId = "mercury",
                    LoyaltyGain = 150,
                },
                new CitizenRequestData
                {
                    Id = "tier:2:mercury:phoenix_wing",
                    DisplayStringId = CitizenRequestStringId.LifeWouldBeALotEasierWithSome,
                    Tier = 2,
                    ItemId = "food:phoenix_wing",
                    RewardItemId = "trinket:mercury:worship:2",
                    GodId = "mercury",
                    LoyaltyGain = 150,
                },
                 new CitizenRequestData
                {
                    Id = "tier:3:mercury:sapphire",
                    DisplayStringId = CitizenRequestStringId.IfYouRunIntoAny,
                    Tier = 3,
                    ItemId = "gem:sapphire",
                    RewardItemId = "trinket:mercury:worship:2",
                    GodId = "mercury",
                    LoyaltyGain = 200,
                },
                new CitizenRequestData
                {
                    Id = "tier:3:mercury:potion",
                    DisplayStringId = CitizenRequestStringId.LifeWouldBeALotEasierWithSome,
                    Tier = 3,
                    ItemId = "potion:health:major:0",
                    RewardItemId = "trinket:mercury:worship:2",
                    GodId = "mercury",
                    LoyaltyGain = 200,
                },
            };
        }

        /// <summary>
        /// Returns six stat descriptions, all with StatType.Citizen and StatFlags.All. Each one
        /// gives the display text, the icon, the allowed range, the starting value and how the
        /// value is formatted as text.
        /// </summary>
        public static List<StatDescription> SetupCitizenStats()
        {
            // The "0.0" format shows one decimal place, so 12.34 reads as 12.3. "P0" is the
            // standard percent format: it multiplies by 100 and shows no decimals, so the default
            // of 1 reads as 100 % and the maximum of 3 as 300 % (spacing and symbol depend on the
            // culture). IsPercentage is true on exactly the two P0 stats. Efficiency and Expertise
            // cap at 999999 and start at 0.
            return new List<StatDescription>
            {
                new StatDescription
                {
                    // Happiness is the only stat with a symmetric range, from -100 to 100,
                    // starting at 0. Its description says it feeds into efficiency and expertise.
                    // Food cost starts at 10, allows values down to -99999, and is the only stat
                    // marked IsNegativeStat. Loyalty gain and experience gain act as multipliers
                    // from 0 to 3, with a neutral default of 1.
                    Id = "Citizen_Happiness",
                    Name = "Happiness",
                    Description = "The overall mood of the citizen. Affects both efficiency and expertise.",
                    Flags = StatFlags.All,
                    Icon = "happiness",
                    StringFormat = "0.0",
                    MaxValue = 100f,
                    MinValue = -100f,
                    DefaultValue = 0f,
                    IsPercentage = false,
                    StatType = StatType.Citizen,
                },
                new StatDescription
                {
                    Id = "Citizen_Efficiency",
                    Name = "Efficiency",
                    Description = "Determines how fast the citizen can perform work orders.",
                    Flags = StatFlags.All,
                    Icon = "efficiency",
                    StringFormat = "0.0",
                    MaxValue = 999999f,
                    MinValue = 0f,
                    DefaultValue = 0f,
                    IsPercentage = false,
                    StatType = StatType.Citizen,
                },
                new StatDescription
                {
                    Id = "Citizen_Expertise",
                    Name = "Expertise",
                    Description = "Gives a chance for a bonus effect when finishing a work order.",
                    Flags = StatFlags.All,
                    Icon = "expertise",
                    StringFormat = "0.0",
                    MaxValue = 999999f,
                    MinValue = 0f,
                    DefaultValue = 0f,
                    IsPercentage = false,
                    StatType = StatType.Citizen,
                },
                new StatDescription
                {
                    Id = "Citizen_FoodCost",
                    Name = "Food cost",
                    Description = "How much food the citizen consumes.",
                    Flags = StatFlags.All,
                    Icon = "food",
                    StringFormat = "0.",
                    MaxValue = 999999f,
                    MinValue = -99999f,
                    DefaultValue = 10f,
                    IsPercentage = false,
                    StatType = StatType.Citizen,
                    IsNegativeStat = true,
                },
                new StatDescription
                {
                    Id = "Citizen_LoyaltyGain",
                    Name = "Loyalty gain",
                    Description = "How quickly loyalty increases for the citizen.",
                    Flags = StatFlags.All,
                    Icon = "stars",
                    StringFormat = "P0",
                    MaxValue = 3f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true,
                    StatType = StatType.Citizen,
                },
                new StatDescription
                {
                    Id = "Citizen_ExperienceGain",
                    Name = "Experience gain",
                    Description = "How quickly the citizen gains experience in a job skill.",
                    Flags = StatFlags.All,
                    Icon = "scroll:white",
                    StringFormat = "P0",
                    MaxValue = 3f,
                    MinValue = 0f,
                    DefaultValue = 1f,
                    IsPercentage = true,
                    StatType = StatType.Citizen,
                },
            };
        }

        /// <summary>
        /// Returns fifteen construction resources. Each has an id of the form "resource:{name}", an
        /// icon, text, a PotmanAttraction weight and usually a DefaultBaseGuid. The weights run
        /// from 1 for bucket up to 10 for gold. Among metals they rise in order: tin 4.5, copper 5,
        /// iron 6, silver 8, gold 10.
        /// </summary>
        public static List<ConstructionResourceDataModel> SetupConstructionResources()
        {
            // The five metal entries use element 0 of the matching EntityIds ore guid array, so
            // each array must have at least one element, or this method throws
            // IndexOutOfRangeException. Iron, silver and gold are given int literals, which C#
            // converts to float when assigning to the float property. Clay, ash and concrete set
            // no DefaultBaseGuid and keep whatever default the model assigns. They are told apart
            // only by EntityFrame 2, 3 and 4.
            return new List<ConstructionResourceDataModel>
            {
                new ConstructionResourceDataModel
                {
                    // Water points at the same LumberResourceEntityGuid as lumber, together with
                    // EntityFrame 1. Lumber sets no EntityFrame, so it keeps the model's default
                    // for that property.
                    Id = "resource:water",
                    Icon = "bucket_water",
                    Description = "Gathered from lakes and rivers",
                    Name = "Water",
                    DefaultBaseGuid = EntityIds.LumberResourceEntityGuid,
                    EntityFrame = 1,
                    PotmanAttraction = 1.5f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:lumber",
                    Icon = "resource_lumber",
                    Description = "Acquired by cutting down trees",
                    Name = "Lumber",
                    DefaultBaseGuid = EntityIds.LumberResourceEntityGuid,
                    PotmanAttraction = 2f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:stone",
                    Icon = "resource_stone",
                    Description = "Found throughout the world and in mineral veins",
                    Name = "Stone",
                    DefaultBaseGuid = EntityIds.StoneResourceEntityGuid,
                    PotmanAttraction = 3f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:flint",
                    Icon = "resource_flint",
                    Description = "Found throughout the world",
                    Name = "Flint",
                    DefaultBaseGuid = EntityIds.FlintEntityGuid,
                    PotmanAttraction = 3f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:marble",
                    Icon = "resource_marble",
                    Description = "Mined from ancient ruins",
                    Name = "Marble",
                    DefaultBaseGuid = EntityIds.MarbleEntityGuid,
                    PotmanAttraction = 5f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:clay",
                    Icon = "resource_clay",
                    Description = "Gathered from special locations near water. Transported in buckets",
                    Name = "Clay",
                    EntityFrame = 2,
                    PotmanAttraction = 2.5f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:brick",
                    Icon = "resource_brick",
                    Description = "Created from brick ovens",
                    Name = "Brick",
                    DefaultBaseGuid = EntityIds.BrickEntityGuid,
                    PotmanAttraction = 3f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:ash",
                    Icon = "resource_ash",
                    Description = "Gathered from the piles of ash in volcanic areas",
                    Name = "Ash",
                    EntityFrame = 3,
                    PotmanAttraction = 2f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:concrete",
                    Icon = "resource_concrete",
                    Description = "Mixed by combining clay and volcanic ash",
                    Name = "Concrete",
                    EntityFrame = 4,
                    PotmanAttraction = 4f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:bucket",
                    Icon = "resource_bucket",
                    Description = "Buckets are used to store various goods.",
                    Name = "Bucket",
                    DefaultBaseGuid = EntityIds.BucketEntityGuid,
                    PotmanAttraction = 1f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:tin",
                    Icon = "resource_tin",
                    Description = "Tin is a cheap and weak metal.",
                    Name = "Tin",
                    DefaultBaseGuid = EntityIds.TinOreGuids[0],
                    PotmanAttraction = 4.5f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:copper",
                    Icon = "resource_copper",
                    Description = "Copper is a cheap and weak metal.",
                    Name = "Copper",
                    DefaultBaseGuid = EntityIds.CopperOreGuids[0],
                    PotmanAttraction = 5f,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:iron",
                    Icon = "resource_iron",
                    Description = "Iron is a strong metal but hard to work with.",
                    Name = "Iron",
                    DefaultBaseGuid = EntityIds.IronOreGuids[0],
                    PotmanAttraction = 6,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:silver",
                    Icon = "resource_silver",
                    Description = "Silver is a shiny and valuable metal.",
                    Name = "Silver",
                    DefaultBaseGuid = EntityIds.SilverOreGuids[0],
                    PotmanAttraction = 8,
                },
                new ConstructionResourceDataModel
                {
                    Id = "resource:gold",
                    Icon = "resource_gold",
                    Description = "Gold is a beautiful and highly valuable metal.",
                    Name = "Gold",
                    DefaultBaseGuid = EntityIds.GoldOreGuids[0],
                    PotmanAttraction = 10,
                },
            };
        }
    }
}
