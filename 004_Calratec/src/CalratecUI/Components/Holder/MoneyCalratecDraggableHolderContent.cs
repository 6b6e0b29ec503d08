/*
 * Drag content for a number of coins of one coin type taken from an inventory's money. When the
 * drag began at a coin slot, dropping it on an inventory slot of another inventory moves the coins
 * there through SimpleInventoryManager.MoneySwapAction. Dropping it onto no holder drops the
 * equivalent money in the world. After a successful move or a world drop, a MoneyDisplay two
 * parents above the source holder is refreshed. Every other target rejects the drop.
 */
using System.Diagnostics.CodeAnalysis;
using Calratec.CandideUI.Components.Displays;
using Calratec.Database;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Shared.Helpers;
using Calratec.CandideUI.Components.Holder;

namespace Calratec.CalratecUI.Components.Holder;

public class MoneyCalratecDraggableHolderContent : ICandideDraggableHolderContent
{
    public CandideHolderContentType ContentType => CandideHolderContentType.Coin;

    public IconData IconData { get; }

    public CandideHolderBase Parent { get; }

    public readonly SimpleInventory Inventory;

    /// <summary>
    /// Counted in coins of CoinType, not in base money units; OnDropped converts the amount with
    /// MoneyHelper.GetMultiplierForCoinType.
    /// </summary>
    public readonly ulong CoinAmount;

    public readonly int CoinType;

    public MoneyCalratecDraggableHolderContent(
        CandideHolderBase parent,
        SimpleInventory inventory,
        ulong coinAmount,
        int coinType
    )
    {
        Parent = parent;

        Inventory = inventory;
        CoinAmount = coinAmount;
        CoinType = coinType;

        IconData = IconDataBase.GetIconOrMissing(MoneyHelper.GetCoinIcon(coinType));
    }

    public bool OnDroppedOnHolder(CandideHolderBase holder)
    {
        if (!IsValidComponent(Inventory, Parent, CoinAmount))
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

                // Dropping coins onto a slot of their own inventory is accepted but does nothing.
                if (toInventorySlot.Inventory.Model.Id == Inventory.Model.Id)
                {
                    return true;
                }

                switch (Parent.Type)
                {
                    case CandideHolderType.CoinSlot:
                        // Only a drag that began at a coin slot can move coins. On success, the
                        // display is updated from the inventory's money, which is expected to be
                        // non-null.
                        if (SimpleInventoryManager.MoneySwapAction(Inventory.Model.Id, CoinAmount, CoinType, toInventorySlot.Inventory.Model.Id, toInventorySlot.SlotIndex))
                        {
                            if (Parent.Parent?.Parent is MoneyDisplay moneyDisplay)
                            {
                                moneyDisplay.SetMoney(Inventory.Model.Money!.Value, true);
                            }

                            return true;
                        }

                        return false;
                    case CandideHolderType.InventorySlot:
                        return false;
                    case CandideHolderType.EquipmentSlot:
                        return false;
                    case CandideHolderType.StoreSlot:
                        return false;
                    case CandideHolderType.Undefined:
                        throw new IxbelioDevelopmentException($"{nameof(MoneyCalratecDraggableHolderContent)} should never be able to have a parent with Undefined type.");
                    default:
                        throw new NotImplementedException("Implement more xD");
                }

            case CandideHolderType.EquipmentSlot:
                return false;
            case CandideHolderType.Undefined:
                return false;
            case CandideHolderType.StoreSlot:
                return false;
            case CandideHolderType.HotBarSlot:
                return false;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public bool OnDropped()
    {
        if (!IsValidComponent(Inventory, Parent, CoinAmount))
        {
            return false;
        }

        // The amount is converted to base units before dropping. For example, 3 coins of a type
        // whose multiplier is m drop 3 times m.
        SimpleInventoryManager.DropMoney(Inventory, CoinAmount * MoneyHelper.GetMultiplierForCoinType(CoinType), Globals.Game.PlayerController.ActionDirection);

        if (Parent.Parent?.Parent is MoneyDisplay moneyDisplay)
        {
            moneyDisplay.SetMoney(Inventory.Model.Money!.Value, true);
        }

        return true;
    }

    /// <summary>
    /// Coin amounts up to (ulong)int.MaxValue + 1, that is 2147483648, pass; 2147483649 or more is
    /// rejected with a warning. A null inventory or a null parent is rejected the same way.
    /// </summary>
    private static bool IsValidComponent([NotNullWhen(true)] SimpleInventory? inventory, [NotNullWhen(true)] CandideHolderBase? parent, ulong coinAmount)
    {
        if (inventory == null)
        {
            WarningHelper.Warning($"{nameof(MoneyCalratecDraggableHolderContent)}: No inventory is set");
            return false;
        }

        if (coinAmount > (ulong)int.MaxValue + 1)
        {
            WarningHelper.Warning($"{nameof(MoneyCalratecDraggableHolderContent)}: Coin amount is too large");

            return false;
        }

        if (parent == null)
        {
            WarningHelper.Warning($"{nameof(MoneyCalratecDraggableHolderContent)}: Parent is null");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Always shows the coin count, including 1 or 0, unlike item content, which hides the count
    /// for unstackable items.
    /// </summary>
    public string GetStackInfo()
    {
        return CoinAmount.ToString();
    }
}
