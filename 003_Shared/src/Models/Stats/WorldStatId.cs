namespace Shared.Models.Stats;

// ReSharper disable once InconsistentNaming
public static class WorldStatId
{
    /// <summary>
    /// from 0 - infinite
    /// </summary>
    public const string WorldStats_BakerExperienceModifier = nameof(WorldStats_BakerExperienceModifier);
    /// <summary>
    /// from 0 - infinite
    /// </summary>
    public const string WorldStats_FarmerExperienceModifier = nameof(WorldStats_FarmerExperienceModifier);
    /// <summary>
    /// from 0 - infinite
    /// </summary>
    public const string WorldStats_LeatherworkerExperienceModifier = nameof(WorldStats_LeatherworkerExperienceModifier);
    /// <summary>
    /// from 0 - infinite
    /// </summary>
    public const string WorldStats_MerchantExperienceModifier = nameof(WorldStats_MerchantExperienceModifier);
    /// <summary>
    /// from 0 - infinite
    /// </summary>
    public const string WorldStats_CarpenterExperienceModifier = nameof(WorldStats_CarpenterExperienceModifier);
    /// <summary>
    /// from 0 - infinite
    /// </summary>
    public const string WorldStats_BlacksmithExperienceModifier = nameof(WorldStats_BlacksmithExperienceModifier);
    /// <summary>
    /// from 0 - infinite
    /// </summary>
    public const string WorldStats_VendorPriceFactor = nameof(WorldStats_VendorPriceFactor);
    /// <summary>
    /// from 0 true or false
    /// </summary>
    public const string WorldStats_BallistaConsumeNoArrow = nameof(WorldStats_BallistaConsumeNoArrow);
    /// <summary>
    /// from 0 - 1
    /// </summary>
    public const string WorldStats_SellingFactor = nameof(WorldStats_SellingFactor);
    /// <summary>
    /// this will increase the townwall, arrow tower etc (everything based on time) the defensive power they have against hostile entities
    /// </summary>
    public const string WorldStats_TownDefenceModifier = nameof(WorldStats_TownDefenceModifier);
    /// <summary>
    /// this will increase the speed of the boats and the tradecraft of the elves by making their livetime longer and lower the cost for them
    /// </summary>
    public const string WorldStats_TradeRouteSpeed = nameof(WorldStats_TradeRouteSpeed);
    /// <summary>
    /// Multiply the speed of wine output by this. Set it to 0 to strop the output.
    /// </summary>
    public const string WorldStats_DoliumSpeedModifier = nameof(WorldStats_DoliumSpeedModifier);
    /// <summary>
    /// Every constant carries its WorldStats_ prefix in the string itself, since each equals its
    /// own name through nameof.
    /// </summary>
    public const string WorldStats_FurnaceBurningModifier = nameof(WorldStats_FurnaceBurningModifier);
    /// <summary>
    /// This adjusts the chance of a citizen gifting something
    /// </summary>
    public const string WorldStats_CitizenGiftingModifier = nameof(WorldStats_CitizenGiftingModifier);
    /// <summary>
    /// Strength
    /// </summary>
    public const string WorldStats_ArmamentsDamageModifier = nameof(WorldStats_ArmamentsDamageModifier);
    /// <summary>
    /// This adjusts the maxBuildingAppeal of a building
    /// </summary>
    public const string WorldStats_MaxBuildingAppealModifier = nameof(WorldStats_MaxBuildingAppealModifier);
    /// <summary>
    /// This adjusts the damage and armor stats pretty good, making mobs way more challenging/killable when you mess with it
    /// </summary>
    public const string WorldStats_DamageModifier = nameof(WorldStats_DamageModifier);
    /// <summary>
    /// This adjusts how much extra movement speed should cobblestone give
    /// </summary>
    public const string WorldStats_RoadMovementBonus = nameof(WorldStats_RoadMovementBonus);
    /// <summary>
    /// This adjusts the amount of wildlife in the world basically
    /// </summary>
    public const string WorldStats_HostileSpawn = nameof(WorldStats_HostileSpawn);
    /// <summary>
    /// This adjusts the bonus crop harvest for the farmer
    /// </summary>
    public const string WorldStats_CropHarvestBonusChance = nameof(WorldStats_CropHarvestBonusChance);
    /// <summary>
    /// This adjusts how much the crops grow at night
    /// </summary>
    public const string WorldStats_CropGrowthModifier = nameof(WorldStats_CropGrowthModifier);
    /// <summary>
    /// How much enemies should spawn in the wild
    /// </summary>
    public const string WorldStats_WildlifeSpawnRate = nameof(WorldStats_WildlifeSpawnRate);
    /// <summary>
    /// The chance to also get wheat (or other seed) when harvesting wheat plants. By default you sometimes get 1 bonus seed per plant if you have the right research
    /// </summary>
    public const string WorldStats_WildCropsSeedBonusChance = nameof(WorldStats_WildCropsSeedBonusChance);
    /// <summary>
    /// This adjusts how quickly the happiness of citizens drops
    /// </summary>
    public const string WorldStats_CitizenHungerPenalty = nameof(WorldStats_CitizenHungerPenalty);
    /// <summary>
    /// This changes how likely to occur dark fungi spawning while exploring or harvesting
    /// </summary>
    public const string WorldStats_MushroomBonusChance = nameof(WorldStats_MushroomBonusChance);

    /// <summary>
    /// Strength of base tower, walls, dolium, furnace, barrels and tradingpost
    /// </summary>
    public const string WorldStats_ArmamentsDamageResistance = nameof(WorldStats_ArmamentsDamageResistance);
    /// <summary>
    /// This adjusts the raid spawns, make it faster or higher as much as you like <br/>
    /// </summary> 
    public const string WorldStats_RaidsSpawnRateModifier = nameof(WorldStats_RaidsSpawnRateModifier);

    /// <summary>
    /// Reduces the damage a citizen takes from raids! Set it beyond 1 if you feel funny
    /// </summary>
    public const string WorldStats_CitizenDamageResistance = nameof(WorldStats_CitizenDamageResistance);
    /// <summary>
    /// Reduces the damage the wall takes from raids all over the board physical etc but not fire or cold as they bypass walls already.
    /// </summary>
    public const string WorldStats_WallDamageResistance = nameof(WorldStats_WallDamageResistance);
}
