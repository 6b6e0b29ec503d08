/*
 * Reward id strings for god rewards, mostly shaped "reward:<god>:<name>", where the god segment
 * matches a GodIds value. Buildings with levels add a zero-based level, so a Lvl2 constant ends in
 * ":1" and a Lvl3 constant ends in ":2". Constant names and string values do not always line up,
 * so search by value.
 */
namespace Shared.Ids;

public static class RewardIds
{
    /// <summary>
    /// Minerva tiers count from 1 (":tier:1" to ":tier:4"), unlike the zero-based level suffixes
    /// elsewhere. There are four of them, the same count as CharacterSkillsHelper.MaxFavourTier.
    /// </summary>
    public const string Tier1 = "reward:minerva:tier:1";
    public const string Tier2 = "reward:minerva:tier:2";
    public const string Tier3 = "reward:minerva:tier:3";
    public const string Tier4 = "reward:minerva:tier:4";
    /// <summary>
    /// The value ends in "pyzifax" only; the malformed horn in the constant name does not appear in
    /// the string.
    /// </summary>
    public const string PyzifaxMalformedHorn = "reward:minerva:pyzifax";

    /// <summary>
    /// The base level carries ":0", so CeresFarmsteadLvl2 is ":1" and Lvl3 is ":2". An id without
    /// the suffix equals none of these.
    /// </summary>
    public const string CeresFarmstead = "reward:ceres:farmstead:0";
    public const string CeresFarmsteadLvl2 = "reward:ceres:farmstead:1";
    public const string CeresFarmsteadLvl3 = "reward:ceres:farmstead:2";
    public const string CeresBakery = "reward:ceres:bakery:0";
    public const string CeresBakeryLvl2 = "reward:ceres:bakery:1";
    public const string CeresWatermill = "reward:ceres:watermill:0";
    public const string CeresWatermillLvl2 = "reward:ceres:watermill:1";
    /// <summary>
    /// These dolium and harvest ids carry no level suffix at all.
    /// </summary>
    public const string CeresGarumDolium = "reward:ceres:garum_dolium";
    public const string CeresCropHarvest = "reward:ceres:harvest";
    public const string CeresOliveOilDolium = "reward:ceres:olive_oil_dolium";
    public const string CeresBakerExperience = "reward:ceres:baker:experience";
    public const string CeresManualMillSpeed = "reward:ceres:manual_mill_speed";
    public const string CeresBeehive = "reward:ceres:beehive";
    /// <summary>
    /// The word order is reversed in the value: "watering_farmstead", not
    /// "farmstead_well_watering".
    /// </summary>
    public const string CeresFarmsteadWellWatering = "reward:ceres:watering_farmstead";
    /// <summary>
    /// Experience rewards append ":experience" after the profession segment, here "farmer", rather
    /// than a level number.
    /// </summary>
    public const string CeresFarmerExperience = "reward:ceres:farmer:experience";

    public const string DianaWell = "reward:diana:well";
    /// <summary>
    /// Leatherworker and lumber yard ids for Diana start at level 2 (":1"); this class lists no
    /// ":0" entry for either.
    /// </summary>
    public const string DianaLeatherworkerLvl2 = "reward:diana:leatherworker:1";
    public const string DianaLeatherworkerLvl3 = "reward:diana:leatherworker:2";
    /// <summary>
    /// Has a ":0" level suffix, though no higher spawn-rate level is declared.
    /// </summary>
    public const string DianaWildlifeSpawnRate = "reward:diana:wildlife_spawn_rate:0";
    public const string DianaLumberYardLvl2 = "reward:diana:lumber_yard:1";
    public const string DianaLumberYardLvl3 = "reward:diana:lumber_yard:2";
    public const string DianaCampingTentRecipe = "reward:diana:camping_tent";
    public const string DianaLumberYardRareFinds = "reward:diana:lumber_yard_rare_finds";
    public const string DianaLeatherworkerExperience = "reward:diana:leatherworker:experience";
    public const string DianaWildCropsSeedAmount = "reward:diana:wild_crops_seed_amount";
    public const string DianaCitizenHungerPenalty = "reward:diana:citizen_hunger_penalty";
    public const string DianaMushroomBonusAmount = "reward:diana:mushroom_bonus_amount";
    /// <summary>
    /// The value inserts "recipe_" and writes firescale as one word: "recipe_firescale_satchel".
    /// </summary>
    public const string DianaFireScaleSatchel = "reward:diana:recipe_firescale_satchel";

    /// <summary>
    /// Carries ":0" with no higher pottery level declared, like DianaWildlifeSpawnRate.
    /// </summary>
    public const string MarsPottery = "reward:mars:pottery:0";
    public const string MarsTownDefence = "reward:mars:town_defence";
    public const string MarsCatapultLvl2 = "reward:mars:catapult:1";
    public const string MarsCatapultLvl3 = "reward:mars:catapult:2";
    public const string MarsBallistaAndCatapultHealth = "reward:mars:ballista_catapult_health";
    public const string MarsReducedRaids = "reward:mars:reduced_raids";
    public const string MarsBallistaAndCatapultDamage = "reward:mars:ballista_catapult_damage";
    public const string MarsClayPit = "reward:mars:clay_pit:0";
    public const string MarsClayPitLvl2 = "reward:mars:clay_pit:1";
    public const string MarsClayPitLvl3 = "reward:mars:clay_pit:2";
    public const string MarsClayPitRareFinds = "reward:mars:clay_pit_rare_finds";

    public const string MercuryMarket = "reward:mercury:market:0";
    public const string MercuryMarketLvl2 = "reward:mercury:market:1";
    public const string MercuryUniversity = "reward:mercury:university:0";
    public const string MercuryTradingPost = "reward:mercury:trading_post:0";
    public const string MercuryLeatherworkerScrolls = "reward:mercury:leatherworker_scrolls";
    public const string MercuryMarketExtraGoods = "reward:mercury:market_extra_goods";
    public const string MercuryUniversityScrolls = "reward:mercury:university_scrolls";
    public const string MercuryTradingPostSpeed = "reward:mercury:trading_post_speed";
    public const string MercuryCheaperPrices = "reward:mercury:cheaper_prices";
    public const string MercuryMerchantExperienceGain = "reward:mercury:merchant:experience";
    /// <summary>
    /// The value says "roads_boost", not road speed.
    /// </summary>
    public const string MercuryRoadSpeed = "reward:mercury:roads_boost";
    public const string MercuryBrickRoad = "reward:mercury:brick_road";
    public const string MercuryCartCapacity = "reward:mercury:cart_capacity";
    public const string MercuryAltarTeleport = "reward:mercury:altar_teleport";

    public const string VenusBeerDolium = "reward:venus:beer_dolium";
    public const string VenusWineDolium = "reward:venus:wine_dolium";
    /// <summary>
    /// These four use the prefix "reward:schematic:" rather than "reward:venus:", so their god
    /// segment is not "venus".
    /// </summary>
    public const string VenusBigTree = "reward:schematic:decoration_big_tree:0";
    public const string VenusBigTreeLvl2 = "reward:schematic:decoration_big_tree:1";
    /// <summary>
    /// Fountain levels continue at ":2" and ":3" instead of restarting at ":0", so
    /// VenusFountainLvl2 ends in ":3".
    /// </summary>
    public const string VenusFountain = "reward:schematic:decoration_fountain:2";
    public const string VenusFountainLvl2 = "reward:schematic:decoration_fountain:3";
    public const string VenusGiftingBonus = "reward:venus:gifting_bonus";
    public const string VenusCitizenHealth = "reward:venus:citizen_health";
    public const string VenusCitizenExpertise = "reward:venus:citizen_expertise";
    public const string VenusDoliumSpeed = "reward:venus:dolium_speed";
    public const string VenusMaxBuildingAppeal = "reward:venus:max_building_appeal";
    public const string VenusCarpenterExperience = "reward:venus:carpenter:experience";

    public const string VulcanQuarry = "reward:vulcan:quarry:0";
    public const string VulcanQuarryLvl2 = "reward:vulcan:quarry:1";
    public const string VulcanQuarryLvl3 = "reward:vulcan:quarry:2";
    /// <summary>
    /// Only level 2 of the blacksmith is declared here, as ":1".
    /// </summary>
    public const string VulcanBlacksmithLvl2 = "reward:vulcan:blacksmith:1";
    public const string VulcanWallHealth = "reward:vulcan:wall_health";
    public const string VulcanQuarryRareFinds = "reward:vulcan:quarry_rare_finds";
    public const string VulcanBlacksmithExperience = "reward:vulcan:blacksmith:experience";
    public const string VulcanLongerLastingFurnaces = "reward:vulcan:longer_lasting_furnaces";
    /// <summary>
    /// The value is singular, "stone_wall", though the constant name is plural.
    /// </summary>
    public const string VulcanStoneWalls = "reward:vulcan:stone_wall";
    public const string VulcanVolcanicFurnaces = "reward:vulcan:volcanic_furnaces";
    public const string VulcanBallista = "reward:vulcan:ballista:0";
    public const string VulcanBallistaLvl2 = "reward:vulcan:ballista:1";
    public const string VulcanBallistaLvl3 = "reward:vulcan:ballista:2";
    /// <summary>
    /// Keeps the ballista segment but adds "_consume_no_arrow", so it is a different id from the
    /// levelled ballista ids above it.
    /// </summary>
    public const string VulcanBallistaConsumeNoArrow = "reward:vulcan:ballista_consume_no_arrow";
}
