/*
 * Holds the client's in-memory picture of the game as static, mutable fields: maps keyed by Guid,
 * string or tile Point for towns, buildings, citizens, jobs, inventories, entities and world
 * content, plus tile grids and single values such as time, wind and worship points. Callers read
 * and write these fields directly, and the helper methods wrap the lookups. Most helpers return a
 * bool with a NotNullWhen out value and log through WarningHelper on a miss. Citizen-slot and
 * player lookups scan all buildings or all players, while the other lookups are single dictionary
 * reads. SetupNewGameState resets only the recipe state and three of the active maps.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Calratec.Combat;
using Calratec.Entities;
using Calratec.Entities.Bridge;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Models.Gods;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Models.Jobs;
using Calratec.GameModels.Models.TradeRoutes;
using Calratec.GameModels.Models.Weather;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Services;
using Calratec.World;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa;
using ObteRa.Data.Citizens;
using ObteRa.Game;
using ObteRa.Models.Boss;
using ObteRa.Models.Citizen;
using ObteRa.Models.Dungeons;
using ObteRa.Models.Logistics;
using ObteRa.Models.Worlds;
using ObteRa.Toolkit;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Models;
using Shared.Models.Gods;
using Shared.Models.Quests;
using Shared.Models.Raids;
using Shared.Models.Town;

namespace Calratec.GameModels;

/// <summary>
/// Every field is static, so there is one copy for the whole process. Replacing a field, as
/// SetupNewGameState does, changes what later readers see, while references fetched earlier still
/// point at the old object.
/// </summary>
public static class GameState
{
    /// <summary>
    /// Starts null, so readers must check it before use.
    /// </summary>
    public static GameDescription? GameDescription = null;

    /// <summary>
    /// SetupNewGameState clears this set in place rather than replacing it, so references held
    /// elsewhere stay valid and see it empty.
    /// </summary>
    public static HashSet<string> ConstructionRecipes = new();
    /// <summary>
    /// SetupNewGameState replaces this with a fresh instance and then seeds it with the default
    /// item recipe ids.
    /// </summary>
    public static ItemRecipes ItemRecipes = new();
    public static Dictionary<Guid, ConstructionSite> ConstructionSites = new(); // Id to construction site
    public static Dictionary<Guid, ClientTownModel> Towns = new(); // Id to town
    public static Dictionary<Guid, Building> Buildings = new(); // Id to building
    public static Dictionary<Guid, Decoration> Decorations = new(); // Id to decoration
    public static Dictionary<Guid, LogisticsConnectionModel> Connections = new(); // Id to connection
    /// <summary>
    /// A single map for every kind of inventory: the local player's main, equipment and secondary
    /// equipment inventories are all resolved here by id.
    /// </summary>
    public static Dictionary<Guid, SimpleInventory> ActiveInventories = new(); // Id to inventory (any inventory)
    public static Dictionary<Guid, Job> ActiveJobs = new(); // Id to active job
    public static Dictionary<Guid, Citizen> ActiveCitizens = new(); // Id to active citizen
    public static Dictionary<Guid, InternalResourceStorage> ActiveInternalResourceStorages = new(); // Id to internal resource storage
    public static Dictionary<Guid, ClientTradeRoute> ActiveTradeRoutes = new(); // Id to active trade route
    public static Dictionary<Guid, WorldModel> Worlds = new(); // Id to world model
    /// <summary>
    /// Keyed by quest id string rather than Guid, unlike most of the maps above.
    /// </summary>
    public static Dictionary<string, QuestInstanceModel> ActiveWorldQuests = new(); // Local quests
    public static HashSet<string> FinishedWorldQuests = new(); // Ids of quests completed in this world
    public static Dictionary<Guid, ClientWorldItemModel> WorldItems = new(); // Id to world item model
    public static Dictionary<Guid, LootedWorldItemModel> LootedWorldItems = new(); // Id to looted world item model
    public static Dictionary<Guid, BossLocationModel> BossLocations = new(); // Id to boss location model
    public static Dictionary<Guid, BossFightModel> ActiveBossFights = new(); // Id to boss fight model
    public static Dictionary<Guid, DungeonLocationModel> DungeonLocations = new(); // Id to dungeon location model
    public static Dictionary<Guid, WildCitizenInstanceModel> NearbyWildCitizens = new(); // Id to wild citizen instance model
    public static Dictionary<Guid, ClientWeatherInstanceModel> Weathers = new(); // Id to temporary weather instance model
    public static HashSet<string> UnlockedRewards = new(); // Client-side list of unlocked rewards
    public static Dictionary<Guid, RaidInstanceModel> Raids = new(); // Id to raid instance model
    public static Dictionary<string, WorldFlag> WorldFlags = new(); // Id to world flag
    /// <summary>
    /// DoWeOwnCurrentWorld compares this world's OwnerPlayerId with the local player's id.
    /// </summary>
    public static WorldModel CurrentWorld = new();
    public static DateTime Time = DateTime.MinValue;
    public static GameConfig Config = new();
    /// <summary>
    /// Keyed by tile Point, so each position holds at most one crop.
    /// </summary>
    public static Dictionary<Point, ClientCropModel> Crops = new(); // Position to Crop

    public static Dictionary<Guid, EntityWrapper> Entities = new(); // Map from id to entity model
    /// <summary>
    /// Kept separate from Entities, so entities can be collected here while other code is still
    /// iterating the Entities map.
    /// </summary>
    public static List<EntityWrapper> EntitiesToRemoveList = new();
    /// <summary>
    /// Built once with the client bridge singletons assigned in the initializer. The projectile
    /// system below receives the same ClientWorldHandlerBridge.Instance as its WorldHandler.
    /// </summary>
    public static EntitySystem EntitySystem = new(4096)
    {
        Bridge = ClientEntitySystemBridge.Instance,
        WorldHandler = ClientWorldHandlerBridge.Instance
    };
    public static ClientProjectileSystem ProjectileSystem = new(4096)
    {
        WorldHandler = ClientWorldHandlerBridge.Instance,
        SpellManager = ClientSpellManagerBridge.Instance
    };

    /// <summary>
    /// Readonly only stops the field from being reassigned; the player's own state can still
    /// change.
    /// </summary>
    public static readonly LocalPlayer LocalPlayer = new LocalPlayer();
    /// <summary>
    /// Keyed by an int id. The lookups by character EntityId below have to scan every value.
    /// </summary>
    public static Dictionary<int, ClientPlayerCharacter> PlayerCharacters = new(); // Id to custom network player info

    /// <summary>
    /// These four grids start as 1x1 arrays, so they are never null before larger grids are
    /// assigned.
    /// </summary>
    public static WorldTile[,] WorldTiles = new WorldTile[1, 1];
    public static sbyte[,] TileHeights = new sbyte[1, 1];
    public static bool[,] MappedTiles = new bool[1, 1];
    public static string[,] BiomeIds = new string[1, 1];

    public static List<TownReportSummaryModel> LastDayReports = new List<TownReportSummaryModel>();
    public static Dictionary<Guid, TownReportSummaryModel> RaidReports = new(); // InstanceId to Raid Model

    public static Dictionary<Guid, ClientWorldMapMarker> WorldMapMarkers = new();

    /// <summary>
    /// Read by TryGetWorldStat and GetWorldStat, which fall back to the stat's default value when
    /// an id is absent.
    /// </summary>
    public static Dictionary<string, float> CalculatedWorldStats = new(); // to be re-calculated when needed
    public static HashSet<string> GlobalPlayerAuras = new(); // Global auras for all players
    public static HashSet<string> UnlockedBlessings = new(); // Ids to blessings that have been unlocked
    public static HashSet<string> UnlockedOrdinances = new(); // Ids to ordinances that have been unlocked
    public static Dictionary<string, ClientOffering> CurrentOfferings = new(); // Blessing Id to offering
    public static HashSet<string> AcquiredWorshipUnlocks = new(); // Ids to worship unlocks that have been acquired
    public static Dictionary<string, GodProgression> GodProgression = new(); // God Id to progression of the god
    public static bool FurnitureMode = false; // Mode for editing furniture in the world
    public static RectangleF PlayerViewArea;
    public static ActiveDungeonModel? ActiveDungeon; // Active dungeon instance
    public static Guid OutsideWorldId;
    public static float Wind; // 0-1
    public static float Wetness; // 0-1
    public static int LocalPlayerId;
    public static string? CurrentOrdinance;
    public static int WorshipPoints;

    /// <summary>
    /// Resets recipes and the active inventory, job and citizen maps. Buildings, Towns, Entities
    /// and the other collections are left as they are.
    /// </summary>
    public static void SetupNewGameState()
    {
        ConstructionRecipes.Clear();
        ItemRecipes = new ItemRecipes();

        ItemRecipes.Add("torch:0"); // Torch
        ItemRecipes.Add("food:bread");
        ItemRecipes.Add("food:meat_small");
        ItemRecipes.Add("food:meat_medium");
        ItemRecipes.Add("food:meat_large");
        ItemRecipes.Add("consumable:antidote");
        ItemRecipes.Add("consumable:aloe_salve");
        ItemRecipes.Add("consumable:poison:major");
        ItemRecipes.Add("torch:2");
        ItemRecipes.Add("potion:health:minor:1");
        ItemRecipes.Add("potion:health:minor:2");
        ItemRecipes.Add("potion:health:base:1");
        ItemRecipes.Add("potion:health:base:2");
        ItemRecipes.Add("potion:health:major:1");
        ItemRecipes.Add("potion:health:major:2");
        ItemRecipes.Add("wardeclaration:satyr:desert");
        ItemRecipes.Add("wardeclaration:satyr:forest");
        ItemRecipes.Add("wardeclaration:potmen");
        ItemRecipes.Add("wardeclaration:rats");
        // These maps are replaced rather than cleared, so code still holding the old dictionaries
        // keeps the old contents.
        ActiveInventories = new Dictionary<Guid, SimpleInventory>();
        ActiveJobs = new Dictionary<Guid, Job>();
        ActiveCitizens = new Dictionary<Guid, Citizen>();
    }

    public static void LoadGameState()
    {
    }

    /// <summary>
    /// On a miss, TryGetValue leaves the out value null, and the method logs a warning before
    /// returning false.
    /// </summary>
    public static bool TryGetConstructionSite(Guid id, [NotNullWhen(true)] out ConstructionSite? constructionSite)
    {
        if (ConstructionSites.TryGetValue(id, out constructionSite))
        {
            return true;
        }

        WarningHelper.Warning($"Construction site doesn't exist in the gamestate. Id: {id}");

        return false;
    }

    /// <summary>
    /// Treats both null and Guid.Empty as "no entity" and returns null without logging. A real id
    /// that is absent also yields null silently, through GetValueOrDefault.
    /// </summary>
    public static EntityWrapper? TryGetEntity(Guid? guid)
    {
        if (guid == null)
        {
            return null;
        }

        if ((Guid)guid == default)
        {
            return null;
        }

        return Entities.GetValueOrDefault((Guid)guid);
    }

    /// <summary>
    /// The language fills callingMethodName with the caller's member name, so a miss warning
    /// records where the lookup came from. A call with an out argument picks this overload; a call
    /// with just a Guid? picks the silent one above.
    /// </summary>
    public static bool TryGetEntity(Guid id, [NotNullWhen(true)] out EntityWrapper? entity,
        [CallerMemberName] string? callingMethodName = null)
    {
        if (Entities.TryGetValue(id, out EntityWrapper? result))
        {
            entity = result;
            return true;
        }

        WarningHelper.Warning($"Entity doesn't exist in the gamestate. Id: {id} - {callingMethodName}");
        entity = null;
        return false;
    }

    /// <summary>
    /// Lazily flattens the slots of every building and keeps only the occupied ones. The result is
    /// rebuilt on each enumeration, and the citizens come from the slots, not from ActiveCitizens.
    /// </summary>
    public static IEnumerable<CitizenOverviewData> GetOverviewCitizens()
        => Buildings.Values.SelectMany(building => building.CitizenSlots).Where(cs => cs.Citizen != null)
            .Select(cs => cs.Citizen!);

    /// <summary>
    /// Scans every slot of every building and stops at the first slot whose citizen has the id. The
    /// cost grows with buildings times slots.
    /// </summary>
    public static bool TryGetCitizenSlotForCitizenId(Guid id, [NotNullWhen(true)] out CitizenSlot? slot)
    {
        foreach (var building in Buildings.Values)
        {
            foreach (var citizenSlot in building.CitizenSlots)
            {
                if (citizenSlot.Citizen?.Id == id)
                {
                    slot = citizenSlot;
                    return true;
                }
            }
        }

        WarningHelper.Warning($"Unable to find citizen slot for citizen with id: {id}");
        slot = null;
        return false;
    }

    /// <summary>
    /// Matches the slot's own id, not the citizen's, across all buildings.
    /// </summary>
    public static bool TryGetCitizenSlot(Guid id, [NotNullWhen(true)] out CitizenSlot? slot)
    {
        foreach (Building building in Buildings.Values)
        {
            foreach (CitizenSlot citizenSlot in building.CitizenSlots)
            {
                if (citizenSlot.Id == id)
                {
                    slot = citizenSlot;
                    return true;
                }
            }
        }

        WarningHelper.Warning($"Slot doesn't exist in the gamestate. Id: {id}");

        slot = null;
        return false;
    }

    /// <summary>
    /// Searches only the given building. If that building is missing, TryGetBuilding logs its own
    /// warning, and this method then logs a second one.
    /// </summary>
    public static bool TryGetCitizenSlot(Guid slotId, Guid buildingId, [NotNullWhen(true)] out CitizenSlot? slot)
    {
        if (TryGetBuilding(buildingId, out Building? building))
        {
            foreach (CitizenSlot citizenSlot in building.CitizenSlots)
            {
                if (citizenSlot.Id == slotId)
                {
                    slot = citizenSlot;
                    return true;
                }
            }
        }

        WarningHelper.Warning($"Can't find slot the gamestate. Id: {slotId}, and building ID {buildingId}");

        slot = null;
        return false;
    }

    /// <summary>
    /// A null id skips the lookup and goes straight to the warning, which then shows an empty id.
    /// </summary>
    public static bool TryGetBuilding(Guid? id, [NotNullWhen(true)] out Building? building)
    {
        if (id is not null && Buildings.TryGetValue((Guid)id, out building))
        {
            return true;
        }

        WarningHelper.Warning($"Building doesn't exist in the gamestate. Id: {id}");

        building = null;
        return false;
    }

    /// <summary>
    /// Returns null without a warning when the citizen has no home building. Otherwise it finds the
    /// first slot in that building holding this citizen and returns that slot's job id, or null if
    /// no slot matches.
    /// </summary>
    public static Guid? GetJobIdForCitizen(CitizenOverviewData citizen)
    {
        CitizenSlot? slot = null;


        // TryGetBuilding logs its own warning when the home building id is set but unknown.
        if (citizen.HomeBuildingId == null || !TryGetBuilding((Guid)citizen.HomeBuildingId, out var building))
        {
            return null;
        }


        slot = building?.CitizenSlots
            .Find(cs => cs.Citizen?.Id == citizen.Id);

        return slot?.AssociatedJobId;
    }

    /// <summary>
    /// Walks GetOverviewCitizens, so each call re-scans every building's slots.
    /// </summary>
    public static bool TryGetOverviewCitizen(Guid id, [NotNullWhen(true)] out CitizenOverviewData? citizen)
    {
        foreach (CitizenOverviewData activeCitizen in GetOverviewCitizens())
        {
            if (activeCitizen.Id == id)
            {
                citizen = activeCitizen;
                return true;
            }
        }

        WarningHelper.Warning($"Overview citizen doesn't exist in the gamestate. Id: {id}");

        citizen = null;
        return false;
    }

    /// <summary>
    /// Returns true whenever the id is in UnlockedBlessings, with the Blessing object taken from
    /// BlessingsDataBase.GetBlessingOrMissing rather than from any stored instance.
    /// </summary>
    public static bool TryGetUnlockedBlessing(string id, [NotNullWhen(true)] out Blessing? blessing)
    {
        if (!UnlockedBlessings.Contains(id))
        {
            blessing = null;
            WarningHelper.Warning($"Couldn't find Unlocked Blessing with ID {id}");
            return false;
        }

        blessing = BlessingsDataBase.GetBlessingOrMissing(id);
        return true;
    }

    public static bool TryGetActiveJob(Guid id, [NotNullWhen(true)] out Job? job)
    {
        if (ActiveJobs.TryGetValue(id, out job))
        {
            return true;
        }

        WarningHelper.Warning($"Job doesn't exist in the gamestate. Id: {id}");

        job = null;
        return false;
    }

    /// <summary>
    /// Compares each work order's Model.Id, so the id must be the model's id, not any other
    /// identifier.
    /// </summary>
    public static bool TryGetWorkOrderForJob(Job job, Guid workOrderId, [NotNullWhen(true)] out WorkOrder? workOrder)
    {
        foreach (WorkOrder localWorkOrder in job.WorkOrders)
        {
            if (localWorkOrder.Model.Id == workOrderId)
            {
                workOrder = localWorkOrder;
                return true;
            }
        }

        WarningHelper.Warning($"Work order doesn't exist in the job. Id: {workOrderId}");

        workOrder = null;
        return false;
    }

    /// <summary>
    /// Returns false without a warning when no character is loaded, because Character is null and
    /// so invId is null. It warns only when an inventory id exists but is not in ActiveInventories.
    /// </summary>
    public static bool TryGetLocalPlayerInventory([NotNullWhen(true)] out SimpleInventory? inventory)
    {
        Guid? invId = LocalPlayer.Character?.Character.CharacterInventoryModel.InventoryId;

        if (invId == null)
        {
            inventory = null;
            return false;
        }

        if (ActiveInventories.TryGetValue((Guid)invId, out inventory))
        {
            return true;
        }

        WarningHelper.Warning($"Local player inventory doesn't exist in GameState. Id: {invId}");

        inventory = null;
        return false;
    }

    /// <summary>
    /// Same search as TryGetPlayerForEntityId, but this one logs a warning on a miss.
    /// </summary>
    public static bool TryGetPlayerFromCharacterId(Guid id, [NotNullWhen(true)] out ClientPlayerCharacter? player)
    {
        foreach ((int _, ClientPlayerCharacter localPlayer) in PlayerCharacters)
        {
            if (localPlayer.Character.EntityId == id)
            {
                player = localPlayer;
                return true;
            }
        }

        WarningHelper.Warning($"Couldn't find player from Character ID in the GameState. Id: {id}");

        player = null;
        return false;
    }

    /// <summary>
    /// Reads LocalPlayer.Inventory directly. If Inventory is null, this line throws
    /// NullReferenceException instead of returning false.
    /// </summary>
    public static bool TryGetLocalPlayerEquipmentInventory([NotNullWhen(true)] out SimpleInventory? equipment)
    {
        Guid equipmentId = LocalPlayer.Inventory!.EquipmentInventoryId;

        if (ActiveInventories.TryGetValue(equipmentId, out equipment))
        {
            return true;
        }

        WarningHelper.Warning($"Local player equipment inventory doesn't exist in GameState. Id: {equipmentId}");

        equipment = null;
        return false;
    }

    /// <summary>
    /// Never logs, so it suits lookups where a missing inventory is expected.
    /// </summary>
    public static bool TryGetActiveInventory(Guid id, [NotNullWhen(true)] out SimpleInventory? inventory)
    {
        if (ActiveInventories.TryGetValue(id, out inventory))
        {
            return true;
        }

        inventory = null;
        return false;
    }

    /// <summary>
    /// The miss warning is suppressed while Globals.CreatorMode is set.
    /// </summary>
    public static bool TryGetActiveInternalResourceStorage(Guid id,
        [NotNullWhen(true)] out InternalResourceStorage? storage)
    {
        if (ActiveInternalResourceStorages.TryGetValue(id, out storage))
        {
            return true;
        }

        if (!Globals.CreatorMode)
            WarningHelper.Warning($"Active internal resource storage doesn't exist in GameState. Id: {id}");

        storage = null;
        return false;
    }

    public static bool TryGetWorld(Guid id, [NotNullWhen(true)] out WorldModel? world)
    {
        if (Worlds.TryGetValue(id, out world))
        {
            return true;
        }

        WarningHelper.Warning($"World doesn't exist in GameState. Id: {id}");

        world = null;
        return false;
    }

    public static bool TryGetActiveCitizen(Guid id, [NotNullWhen(true)] out Citizen? citizen)
    {
        if (ActiveCitizens.TryGetValue(id, out citizen))
        {
            return true;
        }

        WarningHelper.Warning($"Active citizen doesn't exist in GameState. Id: {id}");

        citizen = null;
        return false;
    }

    public static bool TryGetActiveTradeRoute(Guid id, [NotNullWhen(true)] out ClientTradeRoute? tradeRoute)
    {
        if (ActiveTradeRoutes.TryGetValue(id, out tradeRoute))
        {
            return true;
        }

        WarningHelper.Warning($"Active trade route doesn't exist in GameState. Id: {id}");

        tradeRoute = null;
        return false;
    }

    public static bool DoWeOwnCurrentWorld()
    {
        return CurrentWorld.OwnerPlayerId == LocalPlayer.Id;
    }

    /// <summary>
    /// Silent twin of TryGetPlayerFromCharacterId: it matches the same Character.EntityId but logs
    /// nothing, for callers that expect misses.
    /// </summary>
    public static bool TryGetPlayerForEntityId(Guid entityId, [NotNullWhen(true)] out ClientPlayerCharacter? player)
    {
        foreach ((int _, ClientPlayerCharacter localPlayer) in PlayerCharacters)
        {
            if (localPlayer.Character.EntityId == entityId)
            {
                player = localPlayer;
                return true;
            }
        }

        player = null;
        return false;
    }

    /// <summary>
    /// Tests only each building's center point against the circle. Squared distances avoid a square
    /// root; for example, radius 3 gives 9, so a center at offset (2,2), squared distance 8, is
    /// included. The results are produced lazily, so changing Buildings while enumerating them
    /// throws InvalidOperationException.
    /// </summary>
    public static IEnumerable<Building> GetBuildingsInCircleArea(Vector2 middlePos, float radius)
    {
        float radiusSquared = radius * radius;

        foreach (var building in Buildings.Values)
        {
            var buildingPos = TileBoundsHelper.GetCenteredPositionFromTileBounds(building.Model.TileBounds);

            if (Vector2.DistanceSquared(buildingPos, middlePos) <= radiusSquared)
            {
                yield return building;
            }
        }
    }

    /// <summary>
    /// Unlike GetBuildingsInCircleArea, this uses the whole footprint. A 3x2-tile building gives
    /// width 3*TileSize and height 2*TileSize, which are passed with its center to
    /// RectangleIntersectsCircle. The results are also lazy.
    /// </summary>
    public static IEnumerable<Building> GetBuildingsIntersectingCircleArea(Vector2 circlePos, float radius)
    {
        foreach (var building in Buildings.Values)
        {
            var buildingCenterPos = TileBoundsHelper.GetCenteredPositionFromTileBounds(building.Model.TileBounds);

            int width = building.Model.TileBounds.Width * SharedGlobals.TileSize;
            int height = building.Model.TileBounds.Height * SharedGlobals.TileSize;

            if (CandideMathHelper.RectangleIntersectsCircle(buildingCenterPos, width, height, circlePos, radius))
            {
                yield return building;
            }
        }
    }

    /// <summary>
    /// A miss can mean the offering has since been withdrawn from CurrentOfferings, as the warning
    /// notes.
    /// </summary>
    public static bool TryGetAvailableOffering(string offeringId, [NotNullWhen(true)] out ClientOffering? offering)
    {
        if (CurrentOfferings.TryGetValue(offeringId, out offering))
        {
            return true;
        }

        WarningHelper.Warning("Offering doesn't exist in GameState. Id: " + offeringId +
                              ". Could be that the offering is no longer available.");
        offering = null;
        return false;
    }

    public static bool TryGetTown(Guid townId, [NotNullWhen(true)] out ClientTownModel? town)
    {
        if (Towns.TryGetValue(townId, out town))
        {
            return true;
        }

        WarningHelper.Warning(
            $"Town doesn't exist in GameState. Id: {townId}. Could be that the town has been removed?");

        town = null;
        return false;
    }

    /// <summary>
    /// Copies through a local before assigning, but it behaves like the other single-map lookups:
    /// true on a hit, a warning and null on a miss.
    /// </summary>
    public static bool TryGetLogisticsConnection(Guid connectionId, [NotNullWhen(true)] out LogisticsConnectionModel? connection)
    {
        if (Connections.TryGetValue(connectionId, out var localConnection))
        {
            connection = localConnection;
            return true;
        }

        WarningHelper.Warning($"Logistics connection doesn't exist in GameState. Id: {connectionId}.");
        connection = null;
        return false;
    }

    /// <summary>
    /// skipWarning lets callers silence the miss log. A null id is treated as a miss.
    /// </summary>
    public static bool TryGetWildCitizen(Guid? id, bool skipWarning, [NotNullWhen(true)] out WildCitizenInstanceModel? citizen)
    {
        if (id != null && NearbyWildCitizens.TryGetValue(id.Value, out citizen))
        {
            return true;
        }

        if (!skipWarning)
            WarningHelper.Warning($"Wild citizen doesn't exist in the gamestate. Id: {id}");


        citizen = null;
        return false;
    }

    /// <summary>
    /// A null id skips the lookup and reports a miss with a warning.
    /// </summary>
    public static bool TryGetDecoration(Guid? decorationId, [NotNullWhen(true)] out Decoration? decoration)
    {
        if (decorationId != null && Decorations.TryGetValue((Guid)decorationId, out decoration))
        {
            return true;
        }

        WarningHelper.Warning($"Decoration doesn't exist in GameState. Id: {decorationId}");

        decoration = null;
        return false;
    }

    /// <summary>
    /// On a miss it still sets value to the stat's DefaultValue from EntityStatsDataBase, so
    /// callers that ignore the false result still get a usable number.
    /// </summary>
    public static bool TryGetWorldStat(string statId, out float value)
    {
        if (CalculatedWorldStats.TryGetValue(statId, out var localValue))
        {
            value = localValue;
            return true;
        }

        WarningHelper.Warning($"Failed fetching world stat {statId}");
        value = EntityStatsDataBase.GetStatOrMissing(statId).DefaultValue;
        return false;
    }

    /// <summary>
    /// Same fallback as TryGetWorldStat but with no success flag: the default and the stored value
    /// look the same to the caller, and only the warning marks the miss.
    /// </summary>
    public static float GetWorldStat(string statId)
    {
        if (CalculatedWorldStats.TryGetValue(statId, out var value))
        {
            return value;
        }

        WarningHelper.Warning($"Failed fetching world stat {statId}. Returning default value.");
        return EntityStatsDataBase.GetStatOrMissing(statId).DefaultValue;
    }

    /// <summary>
    /// Total play time is the time recorded when the character was loaded plus the time played in
    /// this session.
    /// </summary>
    public static double GetCharacterPlayTimeSeconds()
    {
        return ConnectService.State.Character.TimePlayedAtLoad + PlayerGameState.TimePlayedInSession;
    }

    public static double GetCharacterPlayTimeHours()
    {
        // The sum is divided by 3600.0 as a double, so 5400 seconds gives 1.5 hours rather than a
        // truncated 1.
        return (ConnectService.State.Character.TimePlayedAtLoad + PlayerGameState.TimePlayedInSession) / 3600.0;
    }

    /// <summary>
    /// Mirrors TryGetLocalPlayerEquipmentInventory for the secondary equipment slot. A null
    /// LocalPlayer.Inventory throws here too, before any lookup.
    /// </summary>
    public static bool TryGetLocalPlayerSecondaryEquipmentInventory([NotNullWhen(true)] out SimpleInventory? secondaryEquipment)
    {
        Guid equipmentId = LocalPlayer.Inventory.SecondaryEquipmentInventoryId;

        if (ActiveInventories.TryGetValue(equipmentId, out secondaryEquipment))
        {
            return true;
        }

        WarningHelper.Warning($"Local player secondary equipment inventory doesn't exist in GameState. Id: {equipmentId}");

        secondaryEquipment = null;
        return false;
    }
}
