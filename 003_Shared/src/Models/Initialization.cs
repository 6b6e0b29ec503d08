/*
 * Keeps two kinds of shared world data: world-wide stats and the ground-and-structure pair that
 * makes up one map tile. WorldStats holds a stat dictionary and a base-value dictionary.
 * SetBaseStats creates both on first use, and every read or change goes through StatsBaseMethods,
 * with ordinances and world auras added as modifier sources keyed by their ids.
 * GetDefaultBaseStats supplies a fresh table of starting values for SetBaseStats. WorldTile
 * compares two byte enums field by field, and because many enum aliases share numbers, a test
 * against any alias matches the same tiles.
 */
using Microsoft.Xna.Framework;


namespace Shared.Models;

/// <summary>
/// A struct whose fields are dictionary references: copies share the dictionaries once they exist,
/// but a copy taken before SetBaseStats first runs keeps null after the original gets its
/// dictionaries.
/// </summary>
public struct WorldStats
{
    /// <summary>
    /// Null until SetBaseStats first runs; Get, TryGet, ResetModifiers and the two Add methods hand
    /// it to StatsBaseMethods as it is, null included.
    /// </summary>
    [DorleZa.Shared.Serialization.Attributes.Unmanaged]
    public Dictionary<string, Stats.Stat> Stats;
    /// <summary>
    /// Passed only to StatsBaseMethods.SetBaseStats, together with Stats; no other member of this
    /// struct reads it.
    /// </summary>
    private Dictionary<string, float> _baseValues;

    /// <summary>
    /// Creates each dictionary only while it is still null, so later calls reuse and update the
    /// same ones. Called through a readonly field or on a value returned by a property, this
    /// mutating method works on a copy, and the new dictionaries are lost.
    /// </summary>
    public void SetBaseStats(Dictionary<string, float> stats)
    {
        if (Stats == null)
            Stats = new Dictionary<string, Stats.Stat>();
        if (_baseValues == null)
            _baseValues = new Dictionary<string, float>();
        Shared.Models.Stats.StatsBaseMethods.SetBaseStats(Stats, _baseValues, stats);
    }

    public float Get(string statId)
    {
        return Shared.Models.Stats.StatsBaseMethods.Get(Stats, statId);
    }
    
    public bool TryGet(string statId, out float statValue)
    {
        return Shared.Models.Stats.StatsBaseMethods.TryGet(Stats, statId, out statValue);
    }

    public void ResetModifiers()
    {
        Shared.Models.Stats.StatsBaseMethods.ResetModifiers(Stats);
    }
    
    /// <summary>
    /// Adds stats as modifiers under ordinanceId, with a stack amount of 1 and the Ordinance
    /// modifier type.
    /// </summary>
    public void AddOrdinanceStats(Guid ordinanceId, Dictionary<string, Stats.StatModificationData> stats)
    {
        Shared.Models.Stats.StatsBaseMethods.AddStatModifiers(Stats, ordinanceId, stats, 1, Shared.Models.Stats.StatModifierType.Ordinance);
    }
    
    /// <summary>
    /// The same call for an aura, with its InstanceId as the source id and the Aura modifier type,
    /// so two instances of one aura pass different ids.
    /// </summary>
    public void AddWorldStatAura(Data.WorldStatAuraInfo aura)
    {
        Shared.Models.Stats.StatsBaseMethods.AddStatModifiers(Stats, aura.InstanceId, aura.ModificationData, 1, Shared.Models.Stats.StatModifierType.Aura);
    }
    
    /// <summary>
    /// Returns a new dictionary on every call, so a caller may change it without touching any other
    /// caller's table. Most entries start at 1.0. The bonus, chance and resistance entries and
    /// BallistaConsumeNoArrow start at 0, and SellingFactor starts at 0.2. Keys use the default
    /// ordinal comparison, so a stat id must match exactly, case included.
    /// </summary>
    public static Dictionary<string, float> GetDefaultBaseStats()
    {
        // The collection initializer calls Add for each pair, so a key written twice throws
        // ArgumentException when the method runs, not when it compiles.
        return new()
        {
            {"WorldStats_BakerExperienceModifier", 1.0f},
            {"WorldStats_FarmerExperienceModifier", 1.0f},
            {"WorldStats_LeatherworkerExperienceModifier", 1.0f},
            {"WorldStats_MerchantExperienceModifier", 1.0f},
            {"WorldStats_CarpenterExperienceModifier", 1.0f},
            {"WorldStats_BlacksmithExperienceModifier", 1.0f},
            {"WorldStats_VendorPriceFactor", 1f},
            {"WorldStats_BallistaConsumeNoArrow", 0f},
            {"WorldStats_SellingFactor", 0.2f},
            {"WorldStats_TownDefenceModifier", 1.0f},
            {"WorldStats_TradeRouteSpeed", 1.0f},
            {"WorldStats_DoliumSpeedModifier", 1.0f},
            {"WorldStats_FurnaceBurningModifier", 1.0f},
            {"WorldStats_CitizenGiftingModifier", 1.0f},
            {"WorldStats_ArmamentsDamageModifier", 1.0f},
            {"WorldStats_MaxBuildingAppealModifier", 1.0f},
            {"WorldStats_DamageModifier", 1.0f},
            {"WorldStats_RoadMovementBonus", 0.0f},
            {"WorldStats_HostileSpawn", 1.0f},
            {"WorldStats_WildlifeSpawnRate", 1.0f},
            {"WorldStats_CropHarvestBonusChance", 0f},
            {"WorldStats_MushroomBonusChance", 0f},
            {"WorldStats_CropGrowthModifier", 1f},
            {"WorldStats_CitizenHungerPenalty", 1f},
            {"WorldStats_RaidsSpawnRateModifier", 1f},
            {"WorldStats_WallDamageResistance", 0.0f},
            {"WorldStats_ArmamentsDamageResistance", 0.0f},
            {"WorldStats_CitizenDamageResistance", 0.0f},
            {"WorldStats_WildCropsSeedBonusChance", 0.0f},
        };
    }
}

/// <summary>
/// Both enums have a member with value 0 (GroundType.Grass and StructureType.None), so
/// default(WorldTile) and every slot of a new WorldTile array read as grass with no structure.
/// </summary>
public struct WorldTile : IEquatable<WorldTile>
{
    /// <summary>
    /// Stored as a byte, so every value must lie in 0 to 255. Aliases share numbers with other
    /// members, so a switch cannot list two names of one value as separate cases. ToString on a
    /// shared value may return any of its names, so names are not a reliable way to store these.
    /// </summary>
    public enum GroundType : byte
    {
        Grass = 0,
        Sand = 1,
        Dirt = 2,
        Farmland = 3,
        FarmlandWet = 4,
        Beach = 5,
        CobbleStoneRoad = 6,
        Stone = 7,
        DirtRoad = 8,
        Clay = 9,
        BrickRoad = 10,
        ConcreteRoad = 11,
        AshPile = 12,
        DesertStone = 13,
        DesertPitEdge = 14,
        ClayDesert = 15,
        TallGrass = 16,
        SwampGrass = 17,
        DarkBrownGrass = 19,
        LightBrownGrass = 20,
        DryGrass = 21,
        DryTallGrass = 22,
        BurntGrass = 23,
        TallBasalt = 32,
        LavaFlow = 33,
        CooledLavaFlow = 34,
        BasaltLow = 35,
        BasaltRoad = 36,
        CobbleStoneRoadStraight = 50,
        MarbleBrickRoad = 51,
        BrickOrangeRoad = 52,
        MarbleRoad = 53,
        ConcreteRoadStraight = 54,
        MarbleRoadOvergrown = 55,
        TerracottaRoad = 56,
        LowerDesertStone = 57,
        GhostTownStreetMain = 64,
        GhostTownStreetSide = 65,
        GhostTownRoomFramed = 66,
        GhostTownRoomTileRound = 67,
        GhostTownRoomTileSquare = 68,
        GhostTownRoomTileSmallSquares = 69,
        GhostTownGrass = 70,
        GhostTownTallGrass = 71,
        // The road laid over sand and over desert stone, as BasaltRoad is over basalt.
        SandRoad = 37,
        DesertStoneRoad = 38,
        // The same tiles under the names that the tile and building tables use.
        GrassVar2 = Grass,
        GrassRoad = DirtRoad,
        FarmlandWell = FarmlandWet,
        ClayWell = ClayDesert,
        VariableGround = 253,
        VariableRoad = 254,
        None = 255,
        // The same values under the names that the client uses.
        Basalt = BasaltLow,
        BasaltFissures = TallBasalt,
        GreenGrassDry = DryGrass,
        GrassDry = DryGrass,
        TallGrassDry = DryTallGrass,
        GrassDark = DarkBrownGrass,
        ClayDirty = ClayDesert,
        Ash = AshPile,
        Biome = VariableGround,
        Void = None,
        // Values that only the client tells apart.
        ColdSand = 24,
        BasaltBoulderField = 25,
        Water = 26,
        CoastWater = 27,
        Wood = 28,
        BiomeTall = 29,
        SpawnTile = 30,
        Keystone = 31,
        Hills = 39,
        /// <summary>
        /// WetFarmland, FarmlandWell, TilledWithWater and FarmlandWet are all value 4, so a test
        /// against any of them matches the same tiles.
        /// </summary>
        WetFarmland = FarmlandWet,
        // The server's names: the biome's own ground and the road laid on top (filled in where a
        // building stood), tilled and watered soil, deep water and lava.
        BiomeBaseGround = VariableGround,
        RoadTop = VariableRoad,
        Tilled = Farmland,
        TilledWithWater = FarmlandWet,
        DeepWater = Water,
        Lava = LavaFlow,
        // Grounds of the older desert and volcanic generators, which the tile data does not
        // describe.
        Rock = 72,
        MediumHeightRock = 73,
        Volcanic = 74,
        Glassy = 75,
        Sulfur = 76
    }

    /// <summary>
    /// Also a byte, but here None is 0, the default, and NoCliffs takes 255, unlike GroundType,
    /// where None is 255.
    /// </summary>
    public enum StructureType : byte
    {
        None = 0,
        PlainsCliff = 1,
        Pit = 2,
        Water = 3,
        Crop = 4,
        Construction = 5,
        Road = 6,
        Hill = 7,
        Tree = 8,
        Ruin = 9,
        StoneRoad2 = 10,
        Bush = 11,
        SwampWater = 12,
        Hole = 13,
        LeafPile = 14,
        TallTreeLeft = 15,
        TallTreeRight = 16,
        TallTreeBush = 17,
        DryPlainsCliff = 18,
        Lava = 19,
        DesertCliff = 20,
        DesertPit = 21,
        BasaltCliff = 22,
        BasaltPit = 23,
        LavaMagma = 24,
        WallWood = 25,
        WallBrick = 26,
        PlainsCliffDirt = 27,
        ConstructionWalkable = 28,
        DesertCliffAndPit = 29,
        UnmodifiableRoad = 30,
        FlagstonePath = 31,
        DungeonWall = 48,
        DungeonWallAndPit = 49,
        DungeonPit = 50,
        DungeonWallBlackTop = 51,
        CryptWall = 52,
        CryptPit = 54,
        CryptWallBlackTop = 55,
        DesertDungeonWall = 56,
        DesertDungeonWallAndPit = 57,
        DesertDungeonPit = 58,
        DesertDungeonWallBlackTop = 59,
        VolcanoDungeonWall = 60,
        VolcanoDungeonWallAndPit = 61,
        VolcanoDungeonPit = 62,
        VolcanoDungeonWallBlackTop = 63,
        GhostTownCityWall = 64,
        GhostTownHouseWallExterior = 65,
        GhostTownHouseWallInterior1 = 66,
        GhostTownHouseWallInterior2 = 67,
        GhostTownHouseWallInterior3 = 68,
        GhostTownHouseWallInterior4 = 69,
        BehindWallCollisionBlock = 70,
        GhostTownCityWallTower = 71,
        VolcanoLavaDungeonWall = 76,
        VolcanoLavaDungeonWallAndPit = 77,
        VolcanoLavaDungeonPit = 78,
        VolcanoLavaDungeonWallBlackTop = 79,
        NoCliffs = 255,
        // The same values under the names that the client uses.
        OpenWater = Water,
        Sewage = SwampWater,
        LavaPools = Lava,
        TreeSmallTop = Tree,
        /// <summary>
        /// Wall equals WallBrick (26), not WallWood (25).
        /// </summary>
        Wall = WallBrick,
        // A building's tiles (the client fills them so, as the server does where it makes one): the
        // walkable construction structure, which nothing is built over.
        OccupiedFloor = ConstructionWalkable,
        // Values that only the client tells apart.
        WallWater = 32,
        Well = 33,
        Floor = 34,
        Floor1 = 35,
        Stone = 37,
        TreasureRuins = 38,
        SmallDungeonEntrance = 39,
        MediumDungeonEntrance = 40,
        Air = None,
        Empty = None,
        Ruin1 = Ruin,
        // The server's names: a planted crop's tile, a decoration being built, a fruit tree.
        Tilled = Crop,
        UnderConstructionDecorations = Construction,
        ApricotTree = Tree,
        // Structures of the older desert generator, which the tile data does not describe.
        Tumblweed = 80,
        SmallRockStCave = 81,
        Rock3 = 82,
        Boulder = 83
    }

    /// <summary>
    /// Compares exactly as Equals does, as an IEqualityComparer instance that can be passed to a
    /// Dictionary or HashSet constructor; one instance is created and shared.
    /// </summary>
    public static IEqualityComparer<WorldTile> GroundStructureComparer { get; } = new GroundStructureEqualityComparer();

    public GroundType Ground;
    public StructureType Structure;

    public WorldTile(GroundType ground, StructureType structure)
    {
        Ground = ground;
        Structure = structure;
    }

    public bool Equals(WorldTile other)
    {
        return Ground == other.Ground && Structure == other.Structure;
    }

    public override bool Equals(object? obj)
    {
        return obj is WorldTile other && Equals(other);
    }

    /// <summary>
    /// HashCode.Combine uses a random seed per process, so the same tile hashes differently in each
    /// run, and hashes must not be saved or sent.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine((int)Ground, (int)Structure);
    }

    /// <summary>
    /// Compares the fields directly instead of calling Equals, so a field added to the struct must
    /// also be added here, in !=, in Equals, in both GetHashCode methods and in the comparer.
    /// </summary>
    public static bool operator ==(WorldTile left, WorldTile right)
    {
        return left.Ground == right.Ground && left.Structure == right.Structure;
    }

    public static bool operator !=(WorldTile left, WorldTile right)
    {
        return left.Ground != right.Ground || left.Structure != right.Structure;
    }
    
    private sealed class GroundStructureEqualityComparer : IEqualityComparer<WorldTile>
    {
        public bool Equals(WorldTile x, WorldTile y)
        {
            return x.Ground == y.Ground && x.Structure == y.Structure;
        }

        public int GetHashCode(WorldTile obj)
        {
            return HashCode.Combine((int)obj.Ground, (int)obj.Structure);
        }
    }
}
