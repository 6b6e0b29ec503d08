using ObteRa.Database;
using ObteRa.Database.Dungeons;
using ObteRa.Models;
using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.Models.Dungeons;
using ObteRa.Generators.Dungeon;
using ObteRa.MessageModels.Dungeons;
using ObteRa.MessageModels.Inventories;
using ObteRa.Models.Worlds;
using ObteRa.ServerControllers;
using ObteRa.Server;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using DorleZa.Shared.Models;
using ObteRa.World;
using DorleZa.Shared.Helpers;
using Shared;
using Shared.Messages;
using Shared.Models.DropTables;
using Shared.Models.Items;

namespace ObteRa.ServerManagers;

/// <summary>
/// The dungeons placed with the places of interest that lead into one, and the dungeons' part in
/// the quests: a dungeon tagged with the quest it is for, and a fetch quest's items in its first
/// major loot chest.
/// </summary>
public static class DungeonServerManager
{
    /// <summary>
    /// The dungeon that a place of interest leads into, in the outside world, undiscovered: a
    /// challenge dungeon's rooms are its config's entrance, enemy rooms and one of its final rooms,
    /// each leading on to the next through its side 0 and back through side 2 (where the room is
    /// entered from); any other dungeon is its one dungeon room (a random dungeon's drawn from its
    /// list), its chests numbered as it loads. The entrance room's data gives its icon, boss flag
    /// and exit direction. Null when the place leads into none.
    /// </summary>
    public static DungeonLocationModel? NewDungeonLocation(PoiData poi, Random random)
    {
        string? dataId = poi.PoiType switch
        {
            PoiType.ChallengeDungeon or PoiType.HandcraftedDungeon => poi.TypeDataId,
            PoiType.RandomDungeons when poi.TypeDataIds is { Count: > 0 } ids => ids[random.Next(ids.Count)],
            _ => null,
        };
        if (dataId == null)
        {
            return null;
        }

        var location = new DungeonLocationModel
        {
            Id = Guid.NewGuid(), DataId = dataId, PoiDataId = poi.Id, ParentWorldId = ServerRunState.OutsideWorld!.Id,
            IsHidden = poi.PoiLocationType.HasFlag(PoiLocationType.Hidden),
        };
        List<string> roomIds = [dataId];
        if (poi.PoiType == PoiType.ChallengeDungeon && ChallengeDungeonDataBase.TryGetData(dataId, out var data)
            && ChallengeDungeonConfigDataBase.TryGetConfigData(data.ChallengeDungeonConfig, out var config))
        {
            location.IsChallengeDungeon = true;
            roomIds = [config.EntranceRoomDataId, ..config.EnemyRoomConfigs.Select(room => room.RoomId)];
            if (config.FinalRoomDataIds.Count > 0)
            {
                roomIds.Add(config.FinalRoomDataIds[random.Next(config.FinalRoomDataIds.Count)]);
            }
        }

        DungeonLocationRoomModel? previous = null;
        foreach (string roomId in roomIds)
        {
            var room = new DungeonLocationRoomModel { Id = previous == null ? location.Id : Guid.NewGuid(), DataId = roomId, ChestInventories = [] };
            if (previous != null)
            {
                previous.TransitionAreas[0] = new DungeonTransitionArea(room.Id, default, 0);
                room.TransitionAreas[2] = new DungeonTransitionArea(previous.Id, default, 2);
            }

            location.Rooms[room.Id] = room;
            previous = room;
        }

        if (DungeonRoomDataBase.TryGetDungeonRoomData(roomIds[0], out var entrance))
        {
            location.IconId = entrance.IconId;
            location.BossDungeon = entrance.BossDungeon;
            location.ExitDirection = entrance.ExitDirection;
        }

        return location;
    }

    /// <summary>
    /// The dungeon's rooms loaded as worlds and the dungeon made active, everyone told, unless it is
    /// already: the rooms that a saved game kept as they are, else a challenge dungeon's layout
    /// (ServerChallengeDungeonSetup.TryLoadInDungeonLayout), any other dungeon's one room from its
    /// map, with its ways out (each leading out) and the graves kept in it, and the location with
    /// them. False when its rooms could not be loaded.
    /// </summary>
    public static bool TryActivateDungeon(DungeonLocationModel location)
    {
        if (ServerRunState.ActiveDungeons.ContainsKey(location.Id))
        {
            return true;
        }

        if (ServerGameState.Worlds.TryGetValue(location.Id, out var kept))
        {
            Activate(location, kept);
            return true;
        }

        if (location.IsChallengeDungeon)
        {
            return ServerChallengeDungeonSetup.TryLoadInDungeonLayout(location, out _, out _);
        }

        if (!location.Rooms.TryGetValue(location.Id, out var room) || !DungeonRoomDataBase.TryGetDungeonRoomData(room.DataId, out var data)
            || data.InteriorWorldMapId == null
            || WorldSController.CreateInterior(data.InteriorWorldMapId, WorldModel.InteriorType.Dungeon, location.Id, true,
                ServerChallengeDungeonSetup.NumberRoomChests(room)) is not { } world)
        {
            return false;
        }

        world.ParentWorldId = location.ParentWorldId;
        ServerChallengeDungeonSetup.ReadRoomTransitions(room, world, location);
        Activate(location, world);
        PlayerServerManager.LoadInPlayerGravesInDungeon(location);
        return true;
    }

    private static void Activate(DungeonLocationModel location, WorldModel entrance)
    {
        var active = new ActiveDungeonModel { Id = location.Id, LastActive = ServerGameState.Time };
        DungeonServerController.UpdateActiveDungeon(active);
        DungeonServerService.Send_ActiveDungeon(new ActiveDungeonMessage { ActiveDungeon = active, WorldModel = entrance });
        DungeonServerService.Send_DungeonLocationToEveryone(new DungeonLocationMessage { Location = location });
    }

    /// <summary>
    /// Where a player comes into the room through its way on that side (without a side, its first way
    /// out of the dungeon): just inside the way's box, as the client puts a player at a door
    /// (WorldManager.ExitBuilding): the box's middle moved to its edge on the side it faces and 4
    /// further, on its floor. The room's corner when it has no such way.
    /// </summary>
    public static Vector3 GetRoomSpawnPosition(DungeonLocationRoomModel room, int? side)
    {
        DungeonTransitionArea? area = side is { } way ? room.TransitionAreas.GetValueOrDefault(way)
            : room.TransitionAreas.Values.FirstOrDefault(area => area.NextRoomId == null);
        if (area == null)
        {
            return default;
        }

        AxisAlignedBox box = area.TransitionArea;
        Vector3 facing = area.Side.DirectionToVector3();
        Vector3 position = box.Center.ToXzy() + box.Size.ToXzy() * facing / 2 + facing * 4;
        position.Z = box.Bottom;
        return position;
    }

    /// <summary>
    /// The dungeon tagged with the quest it is for, everyone told (the world map marks it).
    /// </summary>
    public static void SetupDungeonQuest(DungeonLocationModel location, string questId)
    {
        location.QuestId = questId;
        DungeonServerService.Send_DungeonLocationToEveryone(new DungeonLocationMessage { Location = location });
    }

    /// <summary>
    /// Puts the items into the first major chest (by the chests' numbering in the room's map,
    /// supply crates aside) of the first room that has one: rolled ahead for it, by its number,
    /// when the chest has no inventory yet or was looted away (its inventory, made as it is first
    /// opened, takes them with its loot), else into the one it has when overriding is allowed, a
    /// slot more for each item that a full chest cannot take.
    /// </summary>
    public static void SetupFetchQuestLoot(DungeonLocationModel location, List<ItemAmount> items, string questId, bool overrideChestInventory)
    {
        SetupDungeonQuest(location, questId);
        foreach (var room in location.Rooms.Values)
        {
            if (!DungeonRoomDataBase.TryGetDungeonRoomData(room.DataId, out var roomData)
                || ServerWorldDataManager.GetWorldDataOrNull(roomData.InteriorWorldMapId) is not { } worldData)
                continue;

            var chestIdx = 0;
            foreach (var entity in worldData.EntitySpawnData)
            {
                if (!EntityIds.ChestIds.Contains(entity.BaseId) || EntityIds.SupplyCrateIds.Contains(entity.BaseId))
                    continue;

                chestIdx += 1;
                if (!ServerChestController.IsMajorChest(entity))
                    continue;

                room.ChestInventories ??= new Dictionary<int, Guid>();
                if (!room.ChestInventories.TryGetValue(chestIdx, out var inventoryId) || inventoryId == Guid.Empty)
                    inventoryId = Guid.NewGuid();

                room.ChestInventories[chestIdx] = inventoryId;
                if (!ServerGameState.Inventories.TryGetValue(inventoryId, out var inventory))
                {
                    location.PreRolledDrops ??= new Dictionary<int, DroppedGoods>();
                    location.PreRolledDrops[chestIdx] = new DroppedGoods { ItemAmounts = items.Select(item => (item.ItemId, item.Amount, "")).ToArray() };
                    return;
                }

                if (!overrideChestInventory)
                {
                    ServerWarningHelper.Warning($"The major chest of dungeon {location.Id} already holds loot; the items of quest {questId} go nowhere.");
                    return;
                }

                // A loot-only inventory's filter takes no item, so the items are put in past it.
                foreach (var item in items)
                {
                    if (!SimpleInventoryServerManager.TryAddItemAmounts(inventoryId, item.ItemId, item.Amount, null!, true, null, ignoreInventoryFilter: true))
                    {
                        Array.Resize(ref inventory.InventorySlots, inventory.InventorySlots.Length + 1);
                        // A client that holds the chest's inventory is sent it grown, before the change of its new slot.
                        BaseServer.Instance.SendHostMessage("inventory-player-inventories-desynced", new PlayerInventoriesDesyncedMessage { Inventories = [inventory] }, SyncStrategy.SendToAll);
                        SimpleInventoryServerManager.TryAddItemAmounts(inventoryId, item.ItemId, item.Amount, null!, true, null, ignoreInventoryFilter: true);
                    }
                }

                return;
            }
        }

        ServerWarningHelper.Warning($"Dungeon {location.Id} has no room with a major chest for the items of quest {questId}.");
    }
}
