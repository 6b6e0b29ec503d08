/*
 * Carries an item recipe while it is dragged, and crafts the recipe where it is dropped. On an
 * inventory slot it crafts into that slot. On an equipment slot it crafts and equips, which also
 * needs the local player's inventory. Dropped on no holder, it crafts and drops the result in the
 * player's action direction. Amount counts recipe runs, not items. Changing Amount while this
 * instance is dragged tells the interaction handler, so the shown stack count can refresh.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Models.Items;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;

namespace Calratec.CandideUI.Components.Holder;

public class CraftingCandideDraggableHolderContent(CandideHolderBase parent, ItemRecipe itemRecipe, int amount)
    : ICandideDraggableHolderContent
{
    public CandideHolderContentType ContentType => CandideHolderContentType.ItemRecipe;
    /// <summary>
    /// Uses the crafted item's icon, with the missing-icon fallback when the item or icon is not
    /// found.
    /// </summary>
    public IconData IconData { get; } = IconDataBase.GetIconOrMissing(ItemDataBase.GetItemDataOrMissing(itemRecipe.CraftedItemId).Icon);
    public CandideHolderBase Parent { get; } = parent;
    public readonly ItemRecipe ItemRecipe = itemRecipe;
    public readonly ItemData Item = ItemDataBase.GetItemDataOrMissing(itemRecipe.CraftedItemId);

    private int _amount = amount;
    public int Amount
    {
        get => _amount;
        set
        {
            // An unchanged value returns early, so setting the same amount sends no change
            // notification.
            if (_amount == value) return;
            _amount = value;
            // Only the instance being dragged notifies; changes to other instances stay silent.
            if (CandideExtendedInteractionsHandler.DraggedContent == this)
            {
                CandideExtendedInteractionsHandler.NotifyDraggedContentChanged();
            }
        }
    }
    
    public bool OnDroppedOnHolder(CandideHolderBase holder)
    {
        // Parent is checked for null at drop time, even though the constructor takes it as
        // non-nullable.
        if (!IsValidComponent(Parent)) return false;

        switch (holder.Type)
        {
            case CandideHolderType.InventorySlot:
                if (holder is not CandideInventorySlot inventorySlot)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.InventorySlot} but not {nameof(CandideInventorySlot)}");
                    return false;
                }
                // Crafts Amount runs straight into the target slot's index in that slot's
                // inventory.
                return ItemRecipeManager.TryCraftItem(inventorySlot.Inventory, ItemRecipe, inventorySlot.SlotIndex, Amount);
            
            case CandideHolderType.EquipmentSlot:
                if (holder is not CandideEquipmentSlot equipmentSlot)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.InventorySlot} but not {nameof(CandideInventorySlot)}");
                    return false;
                }
                // Without a local player inventory the equip-craft cannot run, so the drop fails.
                if (!GameState.TryGetLocalPlayerInventory(out var localInventory)) return false;
                return ItemRecipeManager.TryCraftItemAndEquip(equipmentSlot.Inventory, localInventory, ItemRecipe, equipmentSlot.SlotIndex, Amount);
            
            case CandideHolderType.Undefined:
            case CandideHolderType.StoreSlot:
                return false;
            default:
                // Holder types with no case here, such as HotBarSlot and CoinSlot, return false.
                return false;
        }
    }

    public bool OnDropped()
    {
        // Same parent check as a holder drop, then needs the local player inventory to craft from.
        if (!IsValidComponent(Parent)) return false;
        if (!GameState.TryGetLocalPlayerInventory(out var localInventory)) return false;
        return ItemRecipeManager.TryCraftItemAndDrop(localInventory, ItemRecipe, Globals.Game.PlayerController.ActionDirection, Amount);
    }

    private static bool IsValidComponent([NotNullWhen(true)] CandideHolderBase? parent)
    {
        if(parent == null) 
        {
            WarningHelper.Warning($"{nameof(CraftingCandideDraggableHolderContent)}: Parent is null");
            return false;
        }
        return true;
    }

    public string GetStackInfo()
    {
        // Shows total items, not runs: Amount 3 with CraftedAmount 2 gives "6". Items that cannot
        // stack get an empty string.
        return Item.MaxStackSize > 1 ? (Amount * ItemRecipe.CraftedAmount).ToString() : "";
    }
}
