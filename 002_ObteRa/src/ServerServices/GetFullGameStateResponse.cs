/*
 * Holds one snapshot grouped by area: game and players, worlds and weather, towns and buildings,
 * bosses, dungeons and raids, quests and rewards, and gods and worship. Every field is public and
 * writable, and every collection starts empty.
 */
using ObteRa.Game;
using ObteRa.MessageModels.Players;
using ObteRa.Models;
using ObteRa.Models.Boss;
using ObteRa.Models.Buildings;
using ObteRa.Models.Citizen;
using ObteRa.Models.Decorations;
using ObteRa.Models.Dungeons;
using ObteRa.Models.Logistics;
using ObteRa.Models.Town;
using ObteRa.Models.Worlds;
using ObteRa.SimulationModels;
using Shared.Models;
using Shared.Models.Gods;
using Shared.Models.Quests;
using Shared.Models.Raids;
using Shared.Models.Weather;

namespace ObteRa.ServerServices;

/// <summary>
/// The whole game state a client receives when it joins: the game, its players and worlds, and
/// everything that stands or happens in them. The client's controllers each take their part of it.
/// </summary>
public class GetFullGameStateResponse
{
    public GameDescription GameDescription;
    public GameConfig Config;
    public DateTime Time;
    public Guid OutsideWorldId;
    /// <summary>
    /// Players defaults to an empty array, so a game with no players sends [] rather than null.
    /// </summary>
    public ServerPlayerMessage[] Players = [];

    /// <summary>
    /// Most collections are dictionaries keyed by Guid or by a string id, so a client can look a
    /// model up without searching.
    /// </summary>
    public Dictionary<Guid, WorldModel> Worlds = new();
    public Dictionary<string, WorldFlag> WorldFlags = new();
    public Dictionary<string, float> CalculatedWorldStats = new();
    public Dictionary<Guid, WeatherInstanceModel> Weathers = new();

    /// <summary>
    /// Towns and Buildings are plain lists rather than keyed maps, so finding one by id takes a
    /// search.
    /// </summary>
    public List<TownModel> Towns = new();
    public List<BuildingInstanceModel> Buildings = new();
    public Dictionary<Guid, CitizenSlotSimulationModel> CitizenSlots = new();
    public Dictionary<Guid, CitizenModel> Citizens = new();
    public Dictionary<Guid, DecorationInstanceModel> Decorations = new();
    public Dictionary<Guid, ConstructionSiteModel> ConstructionSites = new();
    /// <summary>
    /// Recipes, finished quests, rewards, auras, blessings, ordinances and worship unlocks are sets
    /// of string ids, so each id appears at most once.
    /// </summary>
    public HashSet<string> ConstructionRecipes = new();
    public Dictionary<Guid, LogisticsConnectionModel> LogisticsConnections = new();

    public Dictionary<Guid, BossLocationModel> BossLocations = new();
    public Dictionary<Guid, BossFightModel> BossFights = new();
    public Dictionary<Guid, DungeonLocationModel> DungeonLocations = new();
    /// <summary>
    /// Null when no dungeon is active. On a new instance this and CurrentOrdinance are the only
    /// fields that may be null, apart from the unset Description and Config.
    /// </summary>
    public ActiveDungeonModel? ActiveDungeon;
    public Dictionary<Guid, RaidInstanceModel> Raids = new();

    public List<QuestInstanceModel> ActiveWorldQuests = new();
    public HashSet<string> FinishedWorldQuests = new();
    public HashSet<string> UnlockedRewards = new();

    public HashSet<string> GlobalPlayerAuras = new();
    public HashSet<string> UnlockedBlessings = new();
    public HashSet<string> UnlockedOrdinances = new();
    /// <summary>
    /// Null when no ordinance is current.
    /// </summary>
    public string? CurrentOrdinance;
    public HashSet<string> AcquiredWorshipUnlocks = new();
    /// <summary>
    /// A plain int, 0 on a new instance until the server fills it.
    /// </summary>
    public int WorshipPoints;
    public Dictionary<string, int> CurrentOfferingsAndRepeats = new();
    public Dictionary<string, GodProgression> GodProgression = new();
}
