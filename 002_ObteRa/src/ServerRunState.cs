using ObteRa.Server.Network;
using ObteRa.Models;
using ObteRa.Models.Boss;
using ObteRa.Models.Items;
using DorleZa.Shared.Algorithms;
using Shared.Analytics;
using Shared.Models;
using ObteRa.Models.Dungeons;
using ObteRa.Models.Player;
using ObteRa.Models.Worlds;

namespace ObteRa;

/// <summary>
/// What the server works out from the game state while it runs, and does not save.
/// </summary>
public static class ServerRunState
{
    /// <summary>
    /// The world outside, which holds the tiles.
    /// </summary>
    public static WorldModel? OutsideWorld;
    /// <summary>
    /// The outside world's chunks, with the entities and crops on each.
    /// </summary>
    public static ServerChunkedWorld ServerChunkedWorld = new(new Point(1, 1), new Point(1, 1), new Point(1, 1), new Point(16, 16));
    public static sbyte[,] TileHeights = new sbyte[1, 1];
    public static Dictionary<Guid, ServerPlayerCharacter> LoggedInPlayerCharacters = new(); // Character's entity id to the character
    private static WorldStats NewWorldStats()
    {
        var stats = new WorldStats();
        stats.SetBaseStats(WorldStats.GetDefaultBaseStats());
        return stats;
    }

    public static Dictionary<Guid, ActiveDungeonModel> ActiveDungeons = new(); // Id to dungeon being played
    public static HashSet<Point> GrowingCrops = new(); // Tiles of the crops not fully grown yet
    public static Dictionary<Guid, BossFightModel> BossFights = new(); // Id to boss fight under way
    public static Dictionary<Guid, VehicleStateModel> VehicleStates = new(); // Vehicle entity id to its driving, once someone entered it
    public static Dictionary<Guid, AabbTree<ServerWorldItemModel>> WorldToWorldItemTreeMap = new(); // World id to its items, by place
    public static Dictionary<string, HashSet<string>> UnlockedJobRecipes = new(); // Kind of job to the recipes unlocked for it
    public static Dictionary<Guid, HashSet<string>> BuildingExtraJobRecipes = new(); // Building id to the recipes unlocked for its jobs alone
    public static WorldStats WorldStats = NewWorldStats(); // The world's stats, from their base values
    public static AnalyticsHandler Analytics = new(); // What the players did in this run, for the analytics
    public static Dictionary<Guid, HashSet<ConnectedPeer>> InternalResourceStoragesPlayerListeners = new(); // Storage id to the players that hear of its changes
    public static Dictionary<Guid, HashSet<ConnectedPeer>> JobsPlayerListeners = new(); // Job id to the players that hear of its changes
    public static Dictionary<Guid, HashSet<ConnectedPeer>> InventoriesPlayerListeners = new(); // Inventory id to the players that hear of its changes
    public static Dictionary<Guid, HashSet<ConnectedPeer>> CitizensPlayerListeners = new(); // Citizen id to the players that hear of its changes
    public static Dictionary<Guid, Citizens.Base.CitizenSimulationController> CitizenSimulationControllers = new(); // Citizen id to the citizen in the simulation
    public static Dictionary<Guid, HashSet<ConnectedPeer>> TownPlayerListeners = new(); // Town id to the players that hear of its changes
    public static Dictionary<Guid, HashSet<ConnectedPeer>> TradeRoutesPlayerListeners = new(); // Trade route id to the players that hear of its changes
    public static Dictionary<Guid, HashSet<ConnectedPeer>> ConstructionSitesPlayers = new(); // Construction site id to the players constructing it, who hear of its progress
}
