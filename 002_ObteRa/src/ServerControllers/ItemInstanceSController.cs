/*
 * Creates, registers and removes item instances in ServerGameState.ItemInstances, keyed by
 * instance id, and attaches item auras to them. An aura id is looked up in ItemAuraDataBase,
 * wrapped in a ServerItemStatsChangeAura and added to the instance, then CalculateStats recomputes
 * the item. The batch aura methods delay that recalculation to a single call after all auras are
 * added. Money values are split into up to four coin instances. Two small structs pair a success
 * flag with an inventory update message.
 */
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Inventories;
using ObteRa.Models.Auras;
using ObteRa.ServerServices;
using Shared.Aura;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Auras;
using Shared.Models.Items;

namespace ObteRa.ServerControllers;

public static class ItemInstanceSController
{
    /// <summary>
    /// A default id is replaced with a fresh one. A duplicate id logs a warning and returns null,
    /// leaving the existing instance untouched. Any aura is attached after registration.
    /// </summary>
    public static ItemInstanceModel CreateNewItemInstance(string itemId, int amount, Guid instanceId, Guid? inventoryId, string auraId = null)
    {
        //Check/create instanceId
        if(instanceId == default)
        {
            instanceId = Guid.NewGuid();
        }

        //Check that it's not already in the gamestate
        if (ServerGameState.ItemInstances.ContainsKey(instanceId))
        {
            ServerWarningHelper.Warning($"An item instance with the ID {instanceId} already exists in the gamestate.");
            return null;
        }

        var newInstance = new ItemInstanceModel(itemId)
        {
            StackCount = amount,
            Id = instanceId,
            InventoryId = inventoryId
        };

        ServerGameState.ItemInstances.Add(instanceId, newInstance);

        AddAuraToItem(newInstance, auraId);

        return newInstance;
    }

    /// <summary>
    /// A money value to list of item instances in the most efficient way for the clients
    /// </summary>
    public static List<ItemInstanceModel> CreateMoneyItemInstancesFromMoney(ulong money, Guid? inventoryId = null)
    {
        var list = new List<ItemInstanceModel>();


        // The local function reads money, inventoryId and list from the enclosing method and adds
        // one instance per coin type with a non-zero value.
        void CreateMoney(int coinType, string itemId)
        {
            var amountWithModifier = MoneyHelper.GetValueForCoin(money, coinType);

            if(amountWithModifier.amountWithModifier == 0)
            {
                return;
            }

            // StackCount is an int, so larger coin counts are capped at int.MaxValue before the
            // cast.
            if(amountWithModifier.amountWithModifier > int.MaxValue)
            {
                amountWithModifier.amountWithModifier = int.MaxValue;
            }

            var item = CreateNewItemInstance(itemId, (int)amountWithModifier.amountWithModifier, Guid.NewGuid(), inventoryId, null);

            if(item == null)
            {
                return;
            }

            list.Add(item);
        }

        // Coin types 0 to 3 are tried in order; a type worth zero produces no instance.
        CreateMoney(0, "money");
        CreateMoney(1, "money:1");
        CreateMoney(2, "money:2");
        CreateMoney(3, "money:3");

        return list;
    }

    public static void RemoveItemInstanceFromState(Guid itemInstanceId)
    {
        ServerGameState.ItemInstances.Remove(itemInstanceId);
    }

    public static void RemoveItemInstanceFromState(ItemInstanceModel itemInstance)
    {
        ServerGameState.ItemInstances.Remove(itemInstance.Id);
    }

    /// <summary>
    /// Only for instances without an inventory; any other instance throws. Asking for more than the
    /// stack returns false with no change. A stack reaching zero is removed from game state, though
    /// the caller's reference still holds StackCount 0.
    /// </summary>
    public static bool TryExpendItem(ItemInstanceModel item, int amount)
    {
        if (item.InventoryId.HasValue)
        {
            throw new Exception($"Use SimpleInventorySController's expend item instead. This method is for instances which do not have an inventory set (e.g. world items)");
        }

        if(amount > item.StackCount)
        {
            ServerWarningHelper.Warning($"{nameof(TryExpendItem)}: Tried to remove more {amount} than we have in stack {item.StackCount}");
            return false;
        }

        item.StackCount -= amount;

        if (item.StackCount <= 0)
        {
            RemoveItemInstanceFromState(item);
        }

        return true;
    }

    public static bool TryExpendItem(ExpendItemInstanceMessage msg)
    {
        if (!ServerGameState.TryGetItemInstance(msg.ItemInstanceId, out var itemInstance))
        {
            return false;
        }

        return TryExpendItem(itemInstance, msg.Amount);
    }

    /// <summary>
    /// Removes the instance in every non-null slot from game state; the slots themselves are not
    /// cleared.
    /// </summary>
    public static void RemoveInventoryItems(SharedInventoryModel model)
    {
        foreach(var slot in model.InventorySlots)
        {
            if(slot is not null)
            {
                RemoveItemInstanceFromState(slot);
            }
        }
    }

    /// <summary>
    /// One message per aura, each pointing at the same instance. InventoryId.Value throws when the
    /// item has no inventory. An aura id missing from the database is skipped by AddAuraToItem but
    /// still gets a message.
    /// </summary>
    public static List<UpdateInventoryItemInstanceMessage> AddItemAuras(ItemInstanceModel itemInstance, List<AbstractAura<ItemData>> auras)
    {
        var messages = new List<UpdateInventoryItemInstanceMessage>();

        foreach (var aura in auras)
        {
            AddAuraToItem(itemInstance, aura.BaseState.BaseAuraId, true);

            messages.Add(new UpdateInventoryItemInstanceMessage
            {
                AuraId = aura.BaseState.BaseAuraId,
                InventoryId = itemInstance.InventoryId.Value,
                ItemInstance = itemInstance
            });
        }

        itemInstance.CalculateStats();
        return messages;
    }

    public static void AddItemAurasSilent(ItemInstanceModel itemInstance, List<AbstractAura<ItemData>> auras)
    {
        foreach (var aura in auras)
        {
            AddAuraToItem(itemInstance, aura.BaseState.BaseAuraId, true);
        }

        itemInstance.CalculateStats();
    }

    /// <summary>
    /// A null or unknown aura id is ignored without a warning.
    /// </summary>
    public static void AddAuraToItem(ItemInstanceModel itemInstance, string auraId, bool delayCalculateStats = false)
    {
        if (auraId == null)
        {
            return;
        }

        var auraBase = ItemAuraDataBase.GetAuraOrNull(auraId);

        if (auraBase == null)
        {
            return;
        }

        var serverAura = new ServerItemStatsChangeAura(auraBase);
        itemInstance.Auras.Add(serverAura);

        if (!delayCalculateStats)
        {
            itemInstance.CalculateStats();
        }
    }

    /// <summary>
    /// Drops instances with a stack of zero or less and recalculates stats on the rest, logging the
    /// elapsed time through the warning helper.
    /// </summary>
    public static void BeforeWorldGameStateLoaded()
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();

        foreach ((var guid, var itemInstance) in ServerGameState.ItemInstances)
        {
            if(itemInstance.StackCount <= 0)
            {
                ServerGameState.ItemInstances.Remove(guid);
                ServerWarningHelper.Warning($"Found invalid item instance stack amount on world load. Removing it. {itemInstance.Id} {itemInstance.BaseDataId} {itemInstance.StackCount}");
                continue;
            }

            itemInstance.CalculateStats();   
        }
        ServerWarningHelper.Warning($"Calculated stats on all item instances in {sw.Elapsed}");
    }
}

public struct ExpendItemsResponse
{
    public bool Success;
    public UpdateInventoriesItemInstancesMessage Message;

    public ExpendItemsResponse(bool success, UpdateInventoriesItemInstancesMessage message)
    {
        Success = success;
        Message = message;
    }
}

public struct ExpendItemResponse
{
    public bool Success;
    public UpdateInventoryItemInstanceMessage Message;

    public ExpendItemResponse(bool success, UpdateInventoryItemInstanceMessage message)
    {
        Success = success;
        Message = message;
    }
}
