/*
 * Holds public fields only, with no checks on ranges or between fields. Every field starts at
 * zero, false or its default, except SingleBiomeId and BuildAppealHappinessStepCurve, which start
 * empty rather than null.
 */
namespace ObteRa.Game;

/// <summary>
/// The settings a world is generated and run with. Sizes are in tiles, except TileSize, in pixels.
/// </summary>
public class GameConfig
{
    public Point WorldSize;
    public Point ChunkSize;
    public Point PlayerViewSize;
    public Point TileSize;

    public bool GenerateWorld;
    public bool SingleBiome;
    public string SingleBiomeId = "";
    public bool ProceduralChunkEntitiesGeneration;
    public int WorldSeed;
    public int EntityGeneratorStepSize;

    public float DayNightCycleSpeedMultiplier;
    public float CropGrowthSpeedMultiplier;
    public float JobTickSpeedMultiplier;
    public float JobProgressMultiplier;
    public float CitizenExperienceMultiplier;
    public float EntitySpawnRateMultiplier;
    public float FuelDrainMultiplier;
    public float TownBuildingRadius;
    public float RepeatableOfferingRepeatMultiplier;
    /// <summary>
    /// Starts as an empty array, not null, so it can be read before it is set.
    /// </summary>
    public float[] BuildAppealHappinessStepCurve = [];
    public float BuildingAppealHappinessStepValue;
    public float TradeRoutesDistancePerSecond;
    public float BaseCitizenSacrificeWorship;
    public float ChanceToGenerateCitizenRequest;

    public bool CheatsEnabled;
    public bool DisableDash;
    public bool DisableSpawnSystem;
    public bool DisableConstructionMaterialRequirements;
    public bool PauseWorld;
    public bool PauseWeatherSystem;
}
