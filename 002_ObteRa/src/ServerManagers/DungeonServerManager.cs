using ObteRa.Database;
using ObteRa.Database.Dungeons;
using ObteRa.Models;
using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.Models.Dungeons;
using ObteRa.ServerControllers;
using ObteRa.World;
using DorleZa.Shared.Helpers;
using Shared;
using Shared.Messages;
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
    /// list). The entrance room's data gives its icon, boss flag and exit direction. Null when the
    /// place leads into none.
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
            var room = new DungeonLocationRoomModel { Id = previous == null ? location.Id : Guid.NewGuid(), DataId = roomId };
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

    public static void SetupDungeonQuest(DungeonLocationModel location, string questId)
    {
        location.QuestId = questId;
    }

    /// <summary>
    /// Puts the items into the inventory of the first major chest (by the chests' numbering in the
    /// room's map, supply crates aside) of the first room that has one: a new inventory when the
    /// chest has none yet or was looted away, else into the one it has when overriding is allowed.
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

                if (!ServerGameState.Inventories.TryGetValue(inventoryId, out var inventory))
                {
                    inventory = SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage
                    {
                        NewId = inventoryId,
                        InventoryType = InventoryType.TreasureLootOnly,
                        InventorySize = Math.Max(1, items.Count),
                    }, false);
                }
                else if (!overrideChestInventory)
                {
                    ServerWarningHelper.Warning($"The major chest of dungeon {location.Id} already holds loot; the items of quest {questId} go nowhere.");
                    return;
                }

                room.ChestInventories[chestIdx] = inventoryId;
                var changed = new HashSet<int>();
                foreach (var item in items)
                {
                    SimpleInventorySController.TryAddItemAmount(inventory, item.ItemId, item.Amount, null, true, null, changed);
                }

                return;
            }
        }

        ServerWarningHelper.Warning($"Dungeon {location.Id} has no room with a major chest for the items of quest {questId}.");
    }
}
