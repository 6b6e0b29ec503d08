using ObteRa.Entities;
using ObteRa.Models;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using ObteRa.World.Generation;
using Shared.Models;

namespace ObteRa.Game;

/// <summary>
/// Makes the game state of a new game: empty of all an old one held, with its outside world, which
/// the world generator makes with its places of interest and the dungeons they lead into (or leaves
/// a plain field, when the config asks for no generation), the spawn in its middle, the world quests
/// that are open from the start, and every construction of the data to build (the data names no
/// other unlock for them) but those that another is placed as (the group of its id: construction
/// mode lists the watermill once, not beside each of its facings).
/// </summary>
public static class ServerGameSetup
{
    public static void SetupNewGameState(GameConfig config)
    {
        ServerGameState.Config = config;
        ServerGameState.Time = DateTime.MinValue.AddHours(8);
        ServerGameState.HadDebugActivated = false;
        ServerGameState.Worlds = new();
        ServerGameState.Entities = new();
        ServerGameState.PlayerGraves = new();
        ServerGameState.Citizens = new();
        ServerGameState.WildCitizens = new();
        ServerGameState.Towns = new();
        ServerGameState.Raids = new();
        ServerGameState.Decorations = new();
        ServerGameState.ConstructionSites = new();
        ServerGameState.ConstructionRecipes = Shared.Data.ConstructionDataBase.DataMap.Keys.Except(Shared.Data.ConstructionsGroupDataBase.ConstructionsGroupDataMap.Values
            .Where(group => Shared.Data.ConstructionDataBase.DataMap.ContainsKey(group.Id)).SelectMany(group => group.ConstructionIds)).ToHashSet();
        ServerGameState.Inventories = new();
        ServerGameState.ItemInstances = new();
        ServerGameState.Crops = new();
        ServerGameState.DungeonLocations = new();
        ServerGameState.BossLocations = new();
        ServerGameState.FoodSources = new();
        ServerGameState.Weathers = new();
        ServerGameState.WetFarmlands = new();
        ServerGameState.WorldFlags = new();
        ServerGameState.GodProgression = new();
        ServerGameState.WorshipPoints = 0;
        ServerGameState.CurrentOfferings = new();
        ServerGameState.AcquiredWorshipUnlocks = new();
        ServerGameState.UnlockedBlessings = new();
        ServerGameState.UnlockedOrdinances = new();
        ServerGameState.CurrentOrdinance = null;
        ServerGameState.GlobalPlayerAuras = new();
        ServerGameState.ActiveWorldQuests = new();
        ServerGameState.FinishedWorldQuests = new();
        ServerGameState.UnlockedRewards = new();
        ServerGameState.Buildings = new();
        ServerGameState.CitizenSlots = new();
        ServerGameState.InternalResourceStorages = new();
        ServerGameState.Jobs = new();
        ServerGameState.WorldItems = new();
        ServerGameState.Sources = new();
        ServerGameState.TradeRoutes = new();
        ServerGameState.LogisticsConnections = new();
        ServerEntitySystemManager.BeforeWorldGameStateLoaded();

        var outside = new WorldModel { Id = Guid.NewGuid(), Name = "Outside", Type = WorldModel.WorldType.Outside };
        ServerGameState.Worlds[outside.Id] = outside;
        ServerRunState.OutsideWorld = outside;
        ServerRunState.ServerChunkedWorld = new ServerChunkedWorld(config.WorldSize, config.ChunkSize, config.PlayerViewSize, config.TileSize) { WorldId = outside.Id };

        var generator = new WorldGenerator();
        WorldGeneratorContext.Random = new Random(config.WorldSeed);
        if (config.GenerateWorld)
        {
            generator.GenerateAll(config, false);
            PoiServerManager.DecidePoiLocations(generator);
            PoiServerManager.SpawnPois(generator);
        }
        else
        {
            generator.GenerateBaseMaps(config);
            ServerGameState.WorldTiles = new WorldTile[generator.Width, generator.Height];
            generator.SetupTileHeights();
        }

        ServerGameState.SpawnTile = new Point(generator.Width / 2, generator.Height / 2);
        QuestsServerManager.CheckAndAddAvailableWorldQuests(false);
    }
}
