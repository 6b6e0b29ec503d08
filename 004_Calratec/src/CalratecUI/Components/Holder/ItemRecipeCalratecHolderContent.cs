/*
 * Drag content for a crafting recipe. It shows the crafted item's icon and, when dropped onto an
 * inventory slot, asks ItemRecipeManager to craft the recipe once into that slot of the stored
 * inventory. Drops onto any other holder type, and drops onto no holder, change nothing.
 */
using System.Diagnostics.CodeAnalysis;
using Calratec.Database;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Calratec.CandideUI.Components.Holder;

namespace Calratec.CalratecUI.Components.Holder;

public class ItemRecipeCalratecHolderContent : ICandideDraggableHolderContent
{
    public CandideHolderContentType ContentType => CandideHolderContentType.ItemRecipe;

    public IconData IconData { get; }

    public CandideHolderBase Parent { get; }

    private readonly SimpleInventory _inventory;

    private readonly ItemRecipe _recipe;

    public ItemRecipeCalratecHolderContent(
        CandideHolderBase parent,
        SimpleInventory inventory,
        ItemRecipe recipe
    )
    {
        Parent = parent;

        _inventory = inventory;
        _recipe = recipe;

        IconData = IconDataBase.GetIconOrMissing(ItemDataBase.GetIconForItem(_recipe.CraftedItemId));
    }

    /// <summary>
    /// Only inventory slots accept a recipe. The craft uses the slot's index together with the
    /// inventory passed to the constructor, not the slot's own inventory. The crafting result
    /// becomes the drop's result.
    /// </summary>
    public bool OnDroppedOnHolder(CandideHolderBase holder)
    {
        if (!IsValidComponent(Parent))
        {
            return false;
        }

        switch (holder.Type)
        {
            case CandideHolderType.InventorySlot:

                CandideInventorySlot? toInventorySlot = holder as CandideInventorySlot;
                if (toInventorySlot == null)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.InventorySlot} but not {nameof(CandideInventorySlot)}");
                    return false;
                }

                return ItemRecipeManager.TryCraftItem(_inventory, _recipe, toInventorySlot.SlotIndex, 1);
            case CandideHolderType.EquipmentSlot:
                return false;
            case CandideHolderType.Undefined:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Dropping onto no holder only checks the parent and reports success; nothing is crafted.
    /// </summary>
    public bool OnDropped()
    {
        if (!IsValidComponent(Parent))
        {
            return false;
        }

        return true;
    }

    private static bool IsValidComponent([NotNullWhen(true)] CandideHolderBase? parent)
    {
        if (parent == null)
        {
            WarningHelper.Warning($"{nameof(ItemRecipeCalratecHolderContent)}: Parent is null");
            return false;
        }

        return true;
    }

    /// <summary>
    /// A recipe producing 5 items shows "5"; one producing 1 or fewer shows nothing.
    /// </summary>
    public string GetStackInfo()
    {
        if (_recipe.CraftedAmount <= 1)
        {
            return "";
        }
        return _recipe.CraftedAmount.ToString();
    }
}
