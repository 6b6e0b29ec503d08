using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.Game;
using ObteRa.Models;
using ObteRa.Models.Boss;
using ObteRa.Models.Citizen;
using ObteRa.Models.Decorations;
using ObteRa.Models.Dungeons;
using ObteRa.Models.Items;
using ObteRa.Models.Job;
using ObteRa.Models.Logistics;
using ObteRa.Models.Player;
using ObteRa.Models.Worlds;
using Shared.Models;
using Shared.Models.Gods;
using Shared.Models.Items;
using Shared.Models.Quests;
using Shared.Models.Raids;
using Shared.Models.Weather;
using ObteRa.SimulationModels;

namespace ObteRa;

/// <summary>
/// The state of the running game that is saved with it: the worlds and what stands in them. Only
/// the server thread reads and writes it.
/// </summary>
public static class ServerGameState
{
    public static GameConfig Config = new();
    /// <summary>
    /// The time of day of the game world.
    /// </summary>
    public static DateTime Time = DateTime.MinValue;
    public static bool HadDebugActivated;

    public static Point SpawnTile;
    public static WorldTile[,] WorldTiles = new WorldTile[1, 1];
    public static string[,] BiomeIds = new string[1, 1];
    public static float[,] Difficulties = new float[1, 1];

    public static Dictionary<Guid, WorldModel> Worlds = new(); // Id to world
    public static Dictionary<Guid, ServerEntityModel> Entities = new(); // Id to entity
    public static Dictionary<Guid, ServerEntityModel> PlayerGraves = new(); // Id to a player's grave, kept while its world is gone (a dungeon's rooms)
    public static Dictionary<Guid, CitizenModel> Citizens = new(); // Id to citizen of a town
    public static Dictionary<Guid, WildCitizenInstanceModel> WildCitizens = new(); // Id to citizen met in the wild
    public static Dictionary<Guid, DecorationInstanceModel> Decorations = new(); // Id to decoration built
    public static Dictionary<Guid, ConstructionSiteModel> ConstructionSites = new(); // Id to construction site not built yet
    public static HashSet<string> ConstructionRecipes = new(); // Ids of the constructions the players may build
    public static Dictionary<Guid, SharedInventoryModel> Inventories = new(); // Id to inventory
    public static Dictionary<Guid, ItemInstanceModel> ItemInstances = new(); // Id to item
    public static Dictionary<Point, CropServerModel> Crops = new(); // Tile to crop growing there
    public static Dictionary<Guid, DungeonLocationModel> DungeonLocations = new(); // Id to dungeon location
    public static Dictionary<Guid, BossLocationModel> BossLocations = new(); // Id to boss location
    public static Dictionary<Guid, FoodSourceModel> FoodSources = new(); // Id to food source
    public static Dictionary<Guid, WeatherInstanceModel> Weathers = new(); // Id to weather
    public static Dictionary<Point, FarmlandStatusModel> WetFarmlands = new(); // Tile to watered farmland
    public static Dictionary<string, WorldFlag> WorldFlags = new(); // Id to world flag
    public static Dictionary<string, GodProgression> GodProgression = new(); // God id to progression
    public static int WorshipPoints; // The worship points the players have to spend on worship unlocks
    public static Dictionary<string, int> CurrentOfferings = new(); // Id of an offering open at the altars to the times it was made
    public static HashSet<string> AcquiredWorshipUnlocks = new(); // Ids of the worship unlocks bought
    public static HashSet<string> UnlockedBlessings = new(); // Ids of the blessings unlocked
    public static HashSet<string> UnlockedOrdinances = new(); // Ids of the world ordinances unlocked
    public static string? CurrentOrdinance; // Id of the world ordinance in force
    public static HashSet<string> GlobalPlayerAuras = new(); // Ids of the auras every player character has
    public static Dictionary<string, QuestInstanceModel> ActiveWorldQuests = new(); // Id to world quest under way
    public static HashSet<string> FinishedWorldQuests = new(); // Ids of the world quests completed
    public static HashSet<string> UnlockedRewards = new(); // Ids of the rewards unlocked
    public static Dictionary<Guid, BuildingSimulationModel> Buildings = new(); // Id to building
    public static Dictionary<Guid, CitizenSlotSimulationModel> CitizenSlots = new(); // Id to a building's citizen slot
    public static Dictionary<Guid, TownSimulationModel> Towns = new(); // Id to town
    public static Dictionary<Guid, RaidInstanceModel> Raids = new(); // Id to raid on a town under way
    public static Dictionary<Guid, InternalResourceStorageModel> InternalResourceStorages = new(); // Id to resource storage
    public static Dictionary<Guid, JobModel> Jobs = new(); // Id to job
    public static Dictionary<Guid, ServerWorldItemModel> WorldItems = new(); // Id to item lying in a world
    public static Dictionary<Guid, SourceModel> Sources = new(); // Id to water or fuel source
    public static Dictionary<Guid, TradeRouteSimulationModel> TradeRoutes = new(); // Id to trade route
    public static Dictionary<Guid, LogisticsConnectionModel> LogisticsConnections = new(); // Id to logistics connection between buildings

    /// <summary>
    /// Hours this world has been played, across all its sessions.
    /// </summary>
    public static double GetWorldPlayTimeHours()
    {
        return ServerGlobals.CurrentGameDescription.TimePlayed / 3600d;
    }

    /// <summary>
    /// Warns, naming the caller, when the entity is not in the game state.
    /// </summary>
    public static bool TryGetServerEntity(Guid id, [NotNullWhen(true)] out ServerEntityModel? entity, [CallerMemberName] string caller = "")
    {
        return TryGet(Entities, id, out entity, "Entity", caller);
    }

    public static bool TryGetCitizen(Guid id, [NotNullWhen(true)] out CitizenModel? citizen, [CallerMemberName] string caller = "")
    {
        return TryGet(Citizens, id, out citizen, "Citizen", caller);
    }

    public static bool TryGetDecoration(Guid id, [NotNullWhen(true)] out DecorationInstanceModel? decoration, [CallerMemberName] string caller = "")
    {
        return TryGet(Decorations, id, out decoration, "Decoration", caller);
    }

    public static bool TryGetInventory(Guid id, [NotNullWhen(true)] out SharedInventoryModel? inventory, [CallerMemberName] string caller = "")
    {
        return TryGet(Inventories, id, out inventory, "Inventory", caller);
    }

    public static bool TryGetBuilding(Guid id, [NotNullWhen(true)] out BuildingSimulationModel? building, [CallerMemberName] string caller = "")
    {
        return TryGet(Buildings, id, out building, "Building", caller);
    }

    public static bool TryGetCitizenSlot(Guid id, [NotNullWhen(true)] out CitizenSlotSimulationModel? citizenSlot, [CallerMemberName] string caller = "")
    {
        return TryGet(CitizenSlots, id, out citizenSlot, "Citizen slot", caller);
    }

    public static bool TryGetTown(Guid id, [NotNullWhen(true)] out TownSimulationModel? town, [CallerMemberName] string caller = "")
    {
        return TryGet(Towns, id, out town, "Town", caller);
    }

    public static bool TryGetTradeRoute(Guid id, [NotNullWhen(true)] out TradeRouteSimulationModel? tradeRoute, [CallerMemberName] string caller = "")
    {
        return TryGet(TradeRoutes, id, out tradeRoute, "Trade route", caller);
    }

    public static bool TryGetInternalResourceStorage(Guid id, [NotNullWhen(true)] out InternalResourceStorageModel? storage, [CallerMemberName] string caller = "")
    {
        return TryGet(InternalResourceStorages, id, out storage, "Internal resource storage", caller);
    }

    public static bool TryGetResourceStorage(Guid id, [NotNullWhen(true)] out InternalResourceStorageModel? storage, [CallerMemberName] string caller = "")
    {
        return TryGetInternalResourceStorage(id, out storage, caller);
    }

    public static bool TryGetJob(Guid id, [NotNullWhen(true)] out JobModel? job, [CallerMemberName] string caller = "")
    {
        return TryGet(Jobs, id, out job, "Job", caller);
    }

    /// <summary>
    /// A logged-in player's character, by its entity id.
    /// </summary>
    public static bool TryGetPlayerCharacter(Guid entityId, [NotNullWhen(true)] out ServerPlayerCharacter? character, [CallerMemberName] string caller = "")
    {
        return TryGet(ServerRunState.LoggedInPlayerCharacters, entityId, out character, "Player character", caller);
    }

    public static bool TryGetItemInstance(Guid id, [NotNullWhen(true)] out ItemInstanceModel? itemInstance, [CallerMemberName] string caller = "")
    {
        return TryGet(ItemInstances, id, out itemInstance, "Item instance", caller);
    }

    private static bool TryGet<TKey, TValue>(Dictionary<TKey, TValue> map, TKey id, [NotNullWhen(true)] out TValue? value, string what, string caller)
        where TKey : notnull
    {
        if (map.TryGetValue(id, out value))
            return true;

        ServerWarningHelper.Warning($"{caller}: {what} doesn't exist in the server game state. Id: {id}");
        return false;
    }
}
