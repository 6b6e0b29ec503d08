/*
 * Carries one hotbar entry while it is dragged, held as the hotbar array plus an index rather than
 * as a copy of the entry. Dropped on another hotbar slot it swaps the two through HotBarManager;
 * on an inventory, equipment, store or coin slot it does nothing. Dropped on no holder it clears
 * its own slot. Both drop paths validate first and then cast Parent to CandideHotBarSlot.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Models.Items;
using Shared.Models.Player;
using Calratec.Database;
using Calratec.Entities.PlayerState;
using Calratec.GameModels.Managers;

namespace Calratec.CandideUI.Components.Holder;

public class HotBarCandideDraggableHolderContent : ICandideDraggableHolderContent
{
    private readonly HotBarSlot?[] _hotBar;
    private readonly int _index;
    
    public CandideHolderContentType ContentType => CandideHolderContentType.HotBarSlot;
    public IconData IconData { get; }
    public CandideHolderBase? Parent { get; }

    public HotBarCandideDraggableHolderContent(CandideHolderBase parent, HotBarSlot?[] hotBar, int index)
    {
        Parent = parent;
        _hotBar = hotBar;
        _index = index;
        // The icon is taken once, at construction, from the item data for the entry's id.
        var slotContent = _hotBar[_index];
        
        if (slotContent is not { Type: HotBarSlotType.Undefined })
        {
            throw new NotImplementedException("Not implemented this type yet");
        }

        IconData = IconDataBase.GetIconOrMissing(ItemDataBase.GetItemDataOrMissing(slotContent.Id).Icon);
    }

    public bool OnDroppedOnHolder(CandideHolderBase holder)
    {
        // Checks the array, the index and the parent before any cast of Parent.
        if (!IsValidComponent(_hotBar, Parent, _index)) return false;

        switch (holder.Type)
        {
            case CandideHolderType.InventorySlot:
                return false;
            case CandideHolderType.EquipmentSlot:
                return false;
            case CandideHolderType.Undefined:
                return false;
            case CandideHolderType.StoreSlot:
                return false;
            case CandideHolderType.HotBarSlot:
                if (holder is not CandideHotBarSlot slot)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.HotBarSlot} but not {nameof(CandideHotBarSlot)}");
                    return false;
                }

                // Parent is cast directly, so it must be a CandideHotBarSlot or the cast throws.
                return HotBarManager.SwitchSlots((CandideHotBarSlot) Parent, slot);
            case CandideHolderType.CoinSlot:
                return false;
            // Holder types not listed throw here, unlike the crafting content, which returns
            // false.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public bool OnDropped()
    {
        if (!IsValidComponent(_hotBar, Parent, _index)) return false;
        // Dropping outside any holder empties the source slot and always reports success.
        HotBarManager.AssignSlot((CandideHotBarSlot) Parent, null);
        return true;
    }
    
    private static bool IsValidComponent([NotNullWhen(true)] HotBarSlot?[]? hotBar, [NotNullWhen(true)] CandideHolderBase? parent, int inventoryIndex)
    {
        if(hotBar == null) 
        {
            WarningHelper.Warning($"{nameof(HotBarCandideDraggableHolderContent)}: No hotbar is set");
            return false;
        }

        // A negative index means unset; the upper bound is not checked here.
        if (inventoryIndex < 0)
        {
            WarningHelper.Warning($"{nameof(HotBarCandideDraggableHolderContent)}: No index is set");
            return false;
        }

        if(parent == null) 
        {
            WarningHelper.Warning($"{nameof(HotBarCandideDraggableHolderContent)}: Parent is null");
            return false;
        }

        return true;
    }

    public string GetStackInfo()
    {
        // Hotbar entries show no stack count while dragged.
        return "";
    }
}
