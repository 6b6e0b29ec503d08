using System;
using ObteRa.MessageModels.Inventories;
using Calratec.GameModels.Services;
using Shared.Data;
using Shared.Models.Items;
using Shared.Models.Spells;
using Calratec.Database;
using Shared.Combat.Spells.Casting;
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Helpers;

namespace Calratec.GameModels.Managers;

/// <summary>
/// Sends item consumption to the server and mirrors it in the local inventory.
/// </summary>
public static class ItemInstanceManager
{
    /// <summary>
    /// Expends the given stack count.
    /// </summary>
    public static void Expend(ItemInstanceModel item, int amount)
    {
        // The server message is always sent; the local inventory is only updated when the item
        // belongs to one.
        ItemInstanceService.SendExpend(new ExpendItemInstanceMessage
        {
            ItemInstanceId = item.Id,
            Amount = amount
        });

        if(item.InventoryId != null)
            SimpleInventoryController.ExpendItem(item.InventoryId.Value, item, amount);
    }

    /// <summary>
    /// Expend given amount of items from a slot, not from the whole inventory.
    /// This only works for arrows, or at least, for item instances which the weapon classes match. Weapon class are 
    /// also not well defined, the processing for ranged weapons and the method to get the item for RangedAttackSpells only works for
    /// weapon class ID RangedWeapons;
    /// </summary>
    public static void ExpendAmmo(ItemInstanceModel[] arrowInstances, int amount, WeaponTypeEnum weaponType)
    {
        // Walks slots in order, taking from each matching stack until the amount is covered. With
        // stacks of 3 and 10 and an amount of 5, it takes 3 then 2.
        foreach (ItemInstanceModel item in arrowInstances)
        {
            // If the slots hold too little, the rest of the amount is simply not spent.
            if (amount <= 0)
                break;

            if (item == null)
                continue;

            if (item.InventoryId == null)
            {
                WarningHelper.Warning($"Tried to expend arrows but the arrow instance {item.Id} does not have an inventory ID set");
                continue;
            }

            // Items without weapon stats never match and are skipped.
            if (item.Data.Equippable?.WeaponStats?.Class.Type != PlayerEquipmentHelper.AmmoTypeFor(weaponType))
                continue;

            int expendAmount = Math.Min(amount, item.StackCount);

            // Here the local inventory is updated before the send, the reverse of Expend.
            SimpleInventoryController.ExpendItem(item.InventoryId.Value, item, expendAmount);

            ItemInstanceService.SendExpend(new ExpendItemInstanceMessage()
            {
                ItemInstanceId = item.Id,
                Amount = expendAmount
            });

            amount -= expendAmount;
        }
    }

    #region Item Use
    public static bool TryUseItem(ItemInstanceModel item)
    {
        // Fails with no warning if the item can't be used; missing spell data or spell type warn
        // and fail.
        if (!item.CanUseItem())
            return false;

        UsableItem usableStats = item.Data.Usable;
        SpellDataModel spellData = SpellDataBase.GetSpellOrNull(usableStats.SpellId);
        if (spellData == null)
        {
            WarningHelper.Warning($"Couldn't find spell with ID {usableStats.SpellId}");
            return false;
        }

        if (!SpellTypesDataBase.SpellTypeDataMap.ContainsKey(spellData.SpellTypeId))
        {
            WarningHelper.Warning($"Unknown spell type: {spellData.SpellTypeId}");
            return false;
        }

        Guid casterId = GameState.LocalPlayer.EntityId;

        // The spell is cast from the player's position toward the current action direction, with
        // the item passed as casting context.
        SpellManager.CastSpell(
            usableStats.SpellId,
            Globals.Game.Player.Position,
            Globals.Game.PlayerController.ActionDirection,
            Globals.Game.Player,
            new SpellCastingContextItemData { ItemInstance = item },
            usableStats.SpellTypeArgs,
            worldId: GameState.CurrentWorld.Id,
            overrideAttackSpellArgs: null,
            target: casterId);

        return true;
    }
    #endregion
}
