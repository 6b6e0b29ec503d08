/*
 * Tracks dungeon locations and active dungeons in server state, decides whether a dungeon is
 * cleared, records which killable spawns in each room are gone, and stores per-room entity state
 * under a "dsi" parameter index. Seeing an active dungeon id for the first time logs an analytics
 * "entered" event. Before each save, every active dungeon has its killed lists refreshed and its
 * cleared state checked again. Resetting a dungeon records its kills, then ejects players and
 * removes its room worlds. The three storable-state overloads share one lookup: the entity's world
 * id is either a location id itself or an interior dungeon room whose parent world is the
 * location.
 */
using ObteRa.Entities;
using ObteRa.EventBus;
using ObteRa.Helpers;
using ObteRa.Models;
using ObteRa.Models.Dungeons;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using ObteRa.World;
using Shared.Analytics;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace ObteRa.ServerControllers;

public class DungeonServerController
{
    public static void UpdateDungeonLocation(DungeonLocationModel location)
    {
        // Inserts a new location or overwrites the one with the same id.
        ServerGameState.DungeonLocations[location.Id] = location;
    }

    public static void UpdateActiveDungeon(ActiveDungeonModel activeDungeon)
    {
        // Check if this is a new dungeon then log it
        if (!ServerRunState.ActiveDungeons.ContainsKey(activeDungeon.Id))
        {
            if (ServerGameState.DungeonLocations.TryGetValue(activeDungeon.Id, out var locationModel))
            {
                ServerRunState.Analytics.Log("dungeons:" + AnalyticsHandler.ToIdString(locationModel.DataId) + ":entered");
            }
        }
        ServerRunState.ActiveDungeons[activeDungeon.Id] = activeDungeon;
    }

    public static void ResetDungeon(DungeonLocationModel dungeonLocation)
    {
        // A dungeon that is not active is simply removed from nothing and left as it is.
        ServerRunState.ActiveDungeons.Remove(dungeonLocation.Id, out var activeDungeon);
        if (activeDungeon == null)
        {
            // The dungeon wasn't active so it doesn't need resetting!
            return;
        }
        // Kills must be recorded first, because recording reads the room worlds that are removed
        // below.
        CheckKilledEntitiesInDungeon(activeDungeon, dungeonLocation);

        WorldServerManager.EjectPlayers(dungeonLocation);
        foreach (var (roomId, _) in dungeonLocation.Rooms)
        {
            WorldServerManager.RemoveWorld(roomId, false);
        }
    }

    public static bool UpdateDungeonLocationClearedState(ActiveDungeonModel activeDungeon, DungeonLocationModel dungeonLocation)
    {
        // State moves only between Cleared and Discovered, and true is returned only on a change;
        // for example, a Discovered location that now checks as cleared becomes Cleared, is
        // written back and returns true.
        bool cleared = CheckIsDungeonCleared(dungeonLocation);
        DungeonState oldState = dungeonLocation.State;
        dungeonLocation.State = cleared ? DungeonState.Cleared : DungeonState.Discovered;
        if(oldState == dungeonLocation.State)
            return false;

        UpdateDungeonLocation(dungeonLocation);
        return true;
    }

    public static bool CheckIsDungeonCleared(DungeonLocationModel dungeonLocation)
    {
        // All the dungeon rooms needs to be active for this to work.

        // This is either a challenge dungeon or it's a quest dungeon
        if (dungeonLocation.IsChallengeDungeon)
        {
            // a dungeon is cleared if no hosts are left in any of its rooms
            foreach (var (worldId, _) in dungeonLocation.Rooms)
            {
                // A room whose world is not in the state is skipped, so it does not stop the
                // dungeon from counting as cleared.
                if (!ServerGameState.Worlds.TryGetValue(worldId, out var world))
                    continue;
                
                foreach (var entity in world.Entities.Values)
                {
                    // A single Fertilehost or Host entity in any room means the dungeon is not
                    // cleared.
                    if (entity.EntityType is EntityType.Fertilehost or EntityType.Host)
                        return false;
                }
            }
        }
        else
        {
            // a dungeon is cleared if all rooms have all chests opened
            foreach (var (_, dungeonRoom) in dungeonLocation.Rooms)
            {
                Dictionary<int, Guid>? roomChest = dungeonRoom.ChestInventories;
                // A room with no chest map has nothing to open and is skipped.
                if (roomChest == null) 
                    continue;

                foreach (var storageId in roomChest.Values)
                {
                    // A chest counts as opened once its inventory stands in the game state (it is
                    // made as the chest is first opened); an empty id is ignored.
                    if (storageId != Guid.Empty && !ServerGameState.Inventories.ContainsKey(storageId))
                        return false;
                }
            }
        }
        
        // A dungeon with no rooms, or none that block, counts as cleared.
        return true;
    }

    /// <summary>
    /// Runs on the server bus's before-save event, so every save carries fresh kill lists and
    /// cleared states.
    /// </summary>
    [ObteRa.EventBus.EventBus("before-servergamestate-saved", true, "server-bus")]
    private static void BeforeServerGameStateSaved(GameDescription gameDescription)
    {
        foreach (var activeDungeon in ServerRunState.ActiveDungeons.Values)
        {
            if(!ServerGameState.DungeonLocations.TryGetValue(activeDungeon.Id, out var location))
                continue;
            CheckKilledEntitiesInDungeon(activeDungeon, location);

            // Cleared locations still get their kill lists refreshed but are never set back to
            // Discovered here.
            if (location.State == DungeonState.Cleared)
                continue;

            UpdateDungeonLocationClearedState(activeDungeon, location);
        }
    }

    private static void CheckKilledEntitiesInDungeon(ActiveDungeonModel activeDungeon, DungeonLocationModel dungeonLocation)
    {
        foreach (var (worldId, room) in dungeonLocation.Rooms)
        {
            if (!ServerGameState.Worlds.TryGetValue(worldId, out var world))
                continue;

            // The shared set is emptied for each room, so ids from one room never carry over into
            // the next.
            room.KilledEntities ??= [];
            KillableIdsReuseSet.Clear();
            var worldData = world.WorldData;
            // Collects the unique ids of spawn entries whose base data is Killable.
            if(worldData != null)
                foreach (var spawnData in worldData.EntitySpawnData)
                {
                    if (ServerEntityDataManager.TryGetEntityBaseData(spawnData.BaseId, out var entityData))
                    {
                        if (entityData.Mask.HasFlags(Component.Killable))
                        {
                            KillableIdsReuseSet.Add(spawnData.UniqueId);
                        }
                    }
                }

            // A room with no killable spawns keeps its previous killed list unchanged.
            if (KillableIdsReuseSet.Count == 0)
                continue;
            
            // Killable entities still alive are removed by their map unique id, so what remains
            // are spawns that are gone; for example, spawns 1, 2 and 3 with entities 1 and 3
            // present leave {2}.
            foreach (var entityModel in world.Entities.Values)
            {
                if (ServerEntityDataManager.TryGetEntityBaseData(entityModel.BaseId, out var entityData))
                {
                    if (entityData.Mask.HasFlags(Component.Killable))
                    {
                        KillableIdsReuseSet.Remove(entityModel.MapUniqueId);
                    }
                }
            }
            
            var roomKilledEntities = room.KilledEntities;
            // The list is replaced on each pass rather than added to.
            roomKilledEntities.Clear();
            foreach (var id in KillableIdsReuseSet)
            {
                roomKilledEntities.Add(id);
            }
        }
    }

    #region Storable Room State
    /// <summary>
    /// One reusable set for CheckKilledEntitiesInDungeon, so no new set is allocated for each room.
    /// </summary>
    private static readonly HashSet<ushort> KillableIdsReuseSet = new();
    
    /// <summary>
    /// The controller's current State is stored unless an explicit state is given.
    /// </summary>
    public static void StoreDungeonRoomStorableState(AbstractController controller, int? state = null)
    {
        var worldId = controller.Entity.WorldId;
        
        if (!ServerGameState.DungeonLocations.TryGetValue(worldId, out var location))
        {
            // Find the dungeon location from the room id instead
            if (!ServerGameState.Worlds.TryGetValue(worldId, out var world) || world.Type != WorldModel.WorldType.Interior || world.Interior != WorldModel.InteriorType.Dungeon)
                return;
            
            // A room world points to its location through ParentWorldId; without a parent, or when
            // the parent is not a location, nothing is stored.
            if(world.ParentWorldId is not {} parentWorldId || !ServerGameState.DungeonLocations.TryGetValue(parentWorldId, out location))
                return;
        }
        // The world id must be a room key of the location; a location id that is not also a room
        // stops here.
        if (!location.Rooms.TryGetValue(worldId, out var room))
            return;
        
        // A missing "dsi" parameter reads as -1, and the entity then has nothing to store.
        var storableIndex = controller.Parameters.GetInt("dsi", -1);
        if (storableIndex == -1)
            return;

        room.StoredState ??= [];
        // The index in "dsi" is the key, so a later write to the same index replaces the earlier
        // state.
        room.StoredState[storableIndex] = state ?? controller.State;
    }
    
    public static void StoreDungeonRoomStorableState(ServerEntityModel entity, int state)
    {
        var worldId = entity.WorldId;
        
        if (!ServerGameState.DungeonLocations.TryGetValue(worldId, out var location))
        {
            // Find the dungeon location from the room id instead
            if (!ServerGameState.Worlds.TryGetValue(worldId, out var world) || world.Type != WorldModel.WorldType.Interior || world.Interior != WorldModel.InteriorType.Dungeon)
                return;
            
            if(world.ParentWorldId is not {} parentWorldId || !ServerGameState.DungeonLocations.TryGetValue(parentWorldId, out location))
                return;
        }
        if (!location.Rooms.TryGetValue(worldId, out var room))
            return;

        var parameters = entity.Parameters;
        if(parameters == null)
            return;
        if (!parameters.TryGetValue("dsi", out var dsiValue))
            return;

        // The "dsi" string is parsed with the invariant culture, and a value that is not an
        // integer is ignored.
        if (!int.TryParse(dsiValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var storableIndex))
            return;
        
        room.StoredState ??= [];
        room.StoredState[storableIndex] = state;
    }
    
    public static void StoreDungeonRoomStorableState(EntityWrapper entity, int state)
    {
        // I don't really like this but to make this uniform we need to use DSI (dungeon storable index)
        // Storable state is later injected to entities in it's constructor
        Dictionary<string, string>? parameters;
        // Entities without a controller take their parameters from the server entity, and those
        // with one take them from the controller.
        if (!entity.Mask.HasFlags(Component.Controller) || entity.Controller == null)
        {
            var serverEntity = entity.ToServerEntity();
            parameters = serverEntity?.Parameters;
            if(parameters == null) 
                return;
        }
        else
        {
            parameters = entity.Controller!.Parameters.Dictionary;
        }
        
        var worldId = entity.WorldId;
        
        if (!ServerGameState.DungeonLocations.TryGetValue(worldId, out var location))
        {
            // Find the dungeon location from the room id instead
            if (!ServerGameState.Worlds.TryGetValue(worldId, out var world) || world.Type != WorldModel.WorldType.Interior || world.Interior != WorldModel.InteriorType.Dungeon)
                return;
            
            if(world.ParentWorldId is not {} parentWorldId || !ServerGameState.DungeonLocations.TryGetValue(parentWorldId, out location))
                return;
        }
        if (!location.Rooms.TryGetValue(worldId, out var room))
            return;
        
        if (!parameters.TryGetValue("dsi", out var dsiValue))
            return;

        if (!int.TryParse(dsiValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var storableIndex))
            return;
        
        // The room's state map is created on first write, then keyed by the parsed index.
        room.StoredState ??= [];
        room.StoredState[storableIndex] = state;
    }
    #endregion

    #region Pre Rolled Drops

    public static void ClearPreRolledDrops(DungeonLocationModel locationModel)
    {
        // Only the model's field is cleared; nothing here writes the location back into
        // DungeonLocations.
        locationModel.PreRolledDrops = null;
    }

    public static void ClearQuestTag(DungeonLocationModel locationModel)
    {
        // Clearing the quest id likewise changes only this model instance.
        locationModel.QuestId = null;
    }
    #endregion
}
