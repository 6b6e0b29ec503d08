using Microsoft.Xna.Framework;
using ObteRa.Database;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.World;
using Shared;
using Shared.Messages;
using Shared.Models.DropTables;
using Shared.Models.Entities;
using Shared.Models.Items;

namespace ObteRa.Entities.ControllerSets.Chest;

/// <summary>
/// The loot chests that the server puts in the world: a chest entity of the kind, in the style
/// the client draws it in, with an inventory of what its drop table gave (its "inventory_id"),
/// and any other parameters it is given.
/// </summary>
public static class ServerChestController
{
    public enum LootableChestType
    {
        Minor,
        Major,
        Poi,
    }

    /// <summary>
    /// Whether a map places a major loot chest there.
    /// </summary>
    public static bool IsMajorChest(ServerEntitySpawnData entity) => entity.BaseId == EntityIds.LootChestMajor;

    /// <summary>
    /// Whether a map's chest marker places a loot chest (a chest that is no supply crate).
    /// </summary>
    public static bool IsLootChest(Guid baseId) => EntityIds.ChestIds.Contains(baseId) && !EntityIds.SupplyCrateIds.Contains(baseId);

    /// <summary>
    /// The kind of loot chest that a map's chest marker places.
    /// </summary>
    public static LootableChestType GetChestType(Guid baseId) =>
        baseId == EntityIds.LootChestMajor ? LootableChestType.Major : baseId == EntityIds.LootChestPoi ? LootableChestType.Poi : LootableChestType.Minor;

    /// <summary>
    /// A loot chest's inventory (under the id, when one is given): what its drop table gives, and
    /// the drops rolled ahead for it.
    /// </summary>
    public static SharedInventoryModel CreateLootInventory(string? dropTableId, Guid? id = null, DroppedGoods preRolled = default)
    {
        DroppedGoods goods = ServerDropTablesDataBase.GetDropTableItemListOrNull(dropTableId) is { } table
            ? LootServerManager.GenerateDroppedGoods(table.DropTable, 0f)
            : new DroppedGoods { ItemAmounts = [] };
        var items = (goods.ItemAmounts ?? []).Concat(preRolled.ItemAmounts ?? []).ToArray();
        SharedInventoryModel inventory = SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage
        {
            NewId = id,
            InventoryType = InventoryType.TreasureLootOnly,
            InventorySize = Math.Max(1, items.Length),
        }, false);
        // A loot-only inventory's filter takes no item, so the loot is put in past it.
        foreach (var (itemId, quantity, auraId) in items)
        {
            SimpleInventoryServerManager.TryAddItemAmounts(inventory.Id, itemId, quantity, string.IsNullOrEmpty(auraId) ? null! : auraId, true, null, ignoreInventoryFilter: true);
        }

        return inventory;
    }

    /// <summary>
    /// The inventory of the loot chest that names the id and has none yet, made as the chest is
    /// first opened (a dungeon room's chest): what the chest drop table of its kind where it stands
    /// gives, and the drops that its dungeon rolled ahead for its number (a fetch quest's items).
    /// Null when no chest names it.
    /// </summary>
    public static SharedInventoryModel? OpenLootChest(Guid inventoryId)
    {
        string id = inventoryId.ToString();
        DroppedGoods preRolled = ServerGameState.DungeonLocations.Values.SelectMany(location => location.Rooms.Values.SelectMany(room => room.ChestInventories ?? [])
            .Where(chest => chest.Value == inventoryId).Select(chest => location.PreRolledDrops?.GetValueOrDefault(chest.Key) ?? default)).FirstOrDefault();
        return ServerGameState.Entities.Values.FirstOrDefault(entity => IsLootChest(entity.BaseId) && entity.Parameters?.GetValueOrDefault("inventory_id") == id) is { } chest
            ? CreateLootInventory(ServerHiddenTreasureController.DropTableId(chest.Position, chest.WorldId, GetChestType(chest.BaseId)), inventoryId, preRolled)
            : null;
    }

    public static ServerEntityModel? SpawnLootChest(Vector3 position, Guid worldId, LootableChestType type, ChestStyle style, string? dropTableId,
        IReadOnlyDictionary<string, string>? parameters = null)
    {
        SharedInventoryModel inventory = CreateLootInventory(dropTableId);
        return EntityServerManager.SpawnEntity(new SpawnEntityArgs
        {
            Id = Guid.NewGuid(),
            BaseId = type switch
            {
                LootableChestType.Major => EntityIds.LootChestMajor,
                LootableChestType.Poi => EntityIds.LootChestPoi,
                _ => EntityIds.LootChestMinor,
            },
            WorldId = worldId,
            Position = position,
            InventoryId = inventory.Id,
            Parameters = new Dictionary<string, string>(parameters ?? new Dictionary<string, string>())
            {
                ["style"] = style.ToString(),
                ["inventory_id"] = inventory.Id.ToString(),
            },
        });
    }
}
