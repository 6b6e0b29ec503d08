/*
 * Represents a shop item being dragged out of a holder, carrying the store id, item, amount and
 * job id needed to buy it. The item data and its icon are looked up once on construction. A drop
 * onto an inventory slot from a store-slot parent becomes a ShopManager.TryBuyItem call. Other
 * drops return false, except that an Undefined parent or an unexpected holder type throws.
 */
using System.Diagnostics.CodeAnalysis;
using Calratec.GameModels.Managers;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Models.Items;
using Calratec.CalratecUI.Components.Holder;

namespace Calratec.CandideUI.Components.Holder;

public class ShopCandideDraggableHolderContent : ICandideDraggableHolderContent
{
    private readonly string _storeId;
    public int Amount;
    private readonly Guid _jobId;
    public readonly ItemData Item;
    public CandideHolderContentType ContentType => CandideHolderContentType.ShopItem;
    
    public IconData IconData { get; }

    public CandideHolderBase Parent { get; }

    public ShopCandideDraggableHolderContent(CandideHolderBase parent, string storeId, string itemId, int amount, Guid jobId)
    {
        Parent = parent;
        _storeId = storeId;
        Amount = amount;
        _jobId = jobId;
        Item = ItemDataBase.GetItemDataOrMissing(itemId);
        IconData = Database.IconDataBase.GetIconOrMissing(Item.Icon);
    }

    public bool OnDroppedOnHolder(CandideHolderBase holder)
    {
        if (!IsValidComponent(Parent))
            return false;

        switch (holder.Type)
        {
            case CandideHolderType.InventorySlot:
                // A holder typed InventorySlot must also be a CandideInventorySlot to supply the
                // target inventory and slot index; otherwise a warning is logged and the drop
                // fails.
                if (holder is not CandideInventorySlot candideInventorySlot)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.InventorySlot} but not {nameof(CandideInventorySlot)}");
                    return false;
                }

                switch (Parent.Type)
                {
                    case CandideHolderType.InventorySlot:
                        return false;
                    case CandideHolderType.EquipmentSlot:
                        return false;
                    case CandideHolderType.StoreSlot:
                        // The purchase result decides the drop. The job, store, item, target
                        // inventory id, slot index and the carried Amount are all passed through.
                        return ShopManager.TryBuyItem(_jobId, _storeId, Item.Id, candideInventorySlot.Inventory.Model.Id, candideInventorySlot.SlotIndex, Amount);
                    case CandideHolderType.Undefined:
                        throw new IxbelioDevelopmentException($"{nameof(ItemCalratecDraggableHolderContent)} should never be able to have a parent with Undefined type.");
                    default:
                        throw new NotImplementedException("Implement more xD");
                }
            case CandideHolderType.EquipmentSlot:
                return false;
            case CandideHolderType.Undefined:
                return false;
            case CandideHolderType.StoreSlot:
                return false;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    /// <summary>
    /// After the parent check this always reports false, so dropping anywhere but on a holder does
    /// nothing.
    /// </summary>
    public bool OnDropped()
    {
        if (!IsValidComponent(Parent))
            return false;

        return false;
    }

    /// <summary>
    /// NotNullWhen(true) tells the compiler that parent is non-null after a true result; a null
    /// parent logs a warning.
    /// </summary>
    private static bool IsValidComponent([NotNullWhen(true)]CandideHolderBase? parent)
    {
        if (parent == null)
        {
            WarningHelper.Warning($"{nameof(ShopCandideDraggableHolderContent)}: Parent is null");
            return false;
        }

        return true;
    }

    public string GetStackInfo()
    {
        // Only stackable items show a count: MaxStackSize 1 shows nothing, while MaxStackSize 20
        // with an Amount of 5 shows 5.
        if (Item.MaxStackSize > 1)
            return Amount.ToString();
        
        return "";
    }
}
