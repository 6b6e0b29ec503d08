using ObteRa.Database;
using ObteRa.Entities;
using Shared.Data;
using Shared.Models.DropTables;
using Shared.Models.Items;

namespace ObteRa.ServerManagers;

/// <summary>
/// What drops: drop tables rolled into goods, and goods put in the world.
/// </summary>
public static class LootServerManager
{
    /// <summary>
    /// Rolls the drop table: each of its drops comes with its chance (in percent, with the bonus
    /// chance added) in an amount between its bounds, and each slot gives one of its drops (by their
    /// chances) unless it comes up empty; a drop that names a table rolls that table. The modifier
    /// may change each dropped amount.
    /// </summary>
    public static DroppedGoods GenerateDroppedGoods(DropTableSystem dropTable, float bonusChance, Func<ItemAmount, ItemAmount>? modifier = null)
    {
        var goods = new List<(string ItemId, int Quantity, string Label)>();
        Roll(dropTable, bonusChance, modifier, goods);
        return new DroppedGoods { ItemAmounts = goods.ToArray() };
    }

    /// <summary>
    /// Puts the goods in the world, each in stacks of the most that stack.
    /// </summary>
    public static void DropGoods(DroppedGoods goods, Vector3 position, Vector3 velocity, Guid worldId, int? owningPlayerId)
    {
        foreach (var (itemId, quantity, auraId) in goods.ItemAmounts ?? [])
        {
            int maxStack = Math.Max(1, ItemDataBase.GetItemDataOrMissing(itemId).MaxStackSize);
            for (int left = quantity; left > 0; left -= maxStack)
            {
                WorldItemServerManager.SpawnNewItemAsWorldItem(itemId, Math.Min(left, maxStack), position, velocity, worldId,
                    string.IsNullOrEmpty(auraId) ? null : auraId, owningPlayerId);
            }
        }
    }

    /// <summary>
    /// Puts what the entity's inventory holds (a chest's) in the world as it is, and removes the
    /// inventory; an entity with none drops nothing.
    /// </summary>
    public static void DropEntityInventory(ServerEntityModel entity, Vector3 position, int? owningPlayerId)
    {
        if (Guid.TryParse(entity.Parameters?.GetValueOrDefault("inventory_id"), out var inventoryId) && ServerGameState.TryGetInventory(inventoryId, out var inventory))
        {
            DropInventoryAndDelete(inventory, position, Vector3.Zero, entity.WorldId, owningPlayerId);
        }
    }

    /// <summary>
    /// Puts each item of the inventory in the world as it is, and removes the inventory.
    /// </summary>
    public static void DropInventoryAndDelete(SharedInventoryModel inventory, Vector3 position, Vector3 velocity, Guid worldId, int? owningPlayerId)
    {
        for (int i = 0; i < inventory.InventorySlots.Length; i++)
        {
            if (inventory.InventorySlots[i] is { } item)
            {
                inventory.InventorySlots[i] = null!;
                item.InventoryId = null;
                WorldItemServerManager.SpawnWorldItem(item, position, velocity, worldId, owningPlayerId);
            }
        }

        ServerControllers.SimpleInventorySController.RemoveInventory(inventory.Id, false);
    }

    private static void Roll(DropTableSystem dropTable, float bonusChance, Func<ItemAmount, ItemAmount>? modifier, List<(string, int, string)> goods)
    {
        foreach (ItemDrop drop in dropTable._itemDrops)
        {
            if (ServerGlobals.Random.NextSingle() * 100 < drop.Chance + bonusChance)
            {
                Add(drop, bonusChance, modifier, goods);
            }
        }

        foreach (DropTableSlot slot in dropTable._dropTableSlots.Values)
        {
            if (ServerGlobals.Random.NextSingle() * 100 < slot.EmptyChance)
            {
                continue;
            }

            float roll = ServerGlobals.Random.NextSingle() * slot.ItemDrops.Sum(drop => drop.Chance);
            foreach (ItemDrop drop in slot.ItemDrops)
            {
                roll -= drop.Chance;
                if (roll < 0)
                {
                    Add(drop, bonusChance, modifier, goods);
                    break;
                }
            }
        }
    }

    private static void Add(ItemDrop drop, float bonusChance, Func<ItemAmount, ItemAmount>? modifier, List<(string, int, string)> goods)
    {
        if (drop.DropTableId != null)
        {
            if (ServerDropTablesDataBase.GetDropTableItemListOrNull(drop.DropTableId) is { } table)
            {
                Roll(table.DropTable, bonusChance, modifier, goods);
            }

            return;
        }

        if (drop.ItemId == null)
        {
            return;
        }

        var amount = new ItemAmount(drop.ItemId, ServerGlobals.Random.Next(drop.MinAmount, Math.Max(drop.MinAmount, drop.MaxAmount) + 1));
        amount = modifier?.Invoke(amount) ?? amount;
        if (amount.Amount > 0)
        {
            goods.Add((amount.ItemId, amount.Amount, drop.ItemAuraId ?? string.Empty));
        }
    }
}
