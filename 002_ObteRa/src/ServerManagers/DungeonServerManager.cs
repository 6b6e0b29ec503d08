using ObteRa.Database;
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
/// The dungeons' part in the quests: a dungeon tagged with the quest it is for, and a fetch
/// quest's items in its first major loot chest.
/// </summary>
public static class DungeonServerManager
{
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
