/*
 * Represents one inventory slot while it is being dragged in the UI, and carries out what happens
 * when the drag is released. The content keeps only the inventory id and slot index. Each action
 * therefore looks the inventory up again in GameState.ActiveInventories and reads whatever item is
 * in that slot at that moment. While the drag lasts, a subscription to
 * SimpleInventoryController.InventoriesChanged marks the content invalid and cancels the drag if
 * the item leaves its inventory. A drop onto a holder is handled first by the target holder's type
 * and then by the type of the holder the drag started from; a drop onto no holder sends a
 * drop-item message instead.
 */
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Text;
using Calratec.CandideUI.Tooltip;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Sound;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Items;
using System.Diagnostics.CodeAnalysis;
using Calratec.CandideUI;
using Calratec.CandideUI.Components.Holder;

namespace Calratec.CalratecUI.Components.Holder;

public class ItemCalratecDraggableHolderContent : ICandideDraggableHolderContent
{
    public CandideHolderContentType ContentType => CandideHolderContentType.Item;

    public IconData IconData { get; }

    public CandideHolderBase Parent { get; }

    /// <summary>
    /// Only the id is kept, not the inventory object. ItemInstance, OnDroppedOnHolder and OnDropped
    /// resolve it again through GameState.ActiveInventories on every call, so they see the current
    /// inventory or none at all.
    /// </summary>
    public readonly Guid InventoryId;

    /// <summary>
    /// Set by OnInventoriesChanged and never cleared. Once the dragged item has left its inventory,
    /// every later OnDroppedOnHolder call on this instance returns false.
    /// </summary>
    private bool _isInvalid;

    /// <summary>
    /// Slot index in the source inventory. When the drag starts from an equipment slot, the same
    /// number is used as the key into EquipmentSimpleInventoryHelper.EquipmentSlotType.
    /// </summary>
    private readonly int _inventoryIndex;

    public ItemCalratecDraggableHolderContent(
        CandideHolderBase parent,
        SimpleInventory inventory,
        int inventoryIndex
    )
    {
        Parent = parent;

        InventoryId = inventory.Model.Id;
        _inventoryIndex = inventoryIndex;

        // The icon is read from the slot's item once, when the drag content is created, and is not
        // refreshed when the slot changes later.
        IconData = IconDataBase.GetIconOrMissing(inventory.Model.InventorySlots[_inventoryIndex]?.Data.Icon);

        // The static event keeps a reference to this instance for as long as the subscription
        // stays; it is removed on the first inventory change after this content stops being dragged.
        SimpleInventoryController.InventoriesChanged += OnInventoriesChanged;
    }

    /// <summary>
    /// Runs on every inventory change, not only on changes to this content's inventory.
    /// </summary>
    private void OnInventoriesChanged(GameStateActiveInventoriesArgs args)
    {
        // The first event after this content stops being the dragged content only unsubscribes,
        // which releases the reference the static event holds.
        if (CandideExtendedInteractionsHandler.DraggedContent != this)
        {
            SimpleInventoryController.InventoriesChanged -= OnInventoriesChanged;
            return;
        }

        // Changes to other inventories cannot affect this item, so they are ignored.
        if (args.InventoryId != InventoryId)
        {
            return;
        }

        // A null inventory in the event arguments is treated as the inventory having gone away,
        // which makes the drag invalid.
        if (args.Inventory == null)
        {
            _isInvalid = true;
        }
        else
        {
            // ItemInstance reads the slot through GameState, while the test below looks the item
            // id up in the inventory carried by the event. If the item was moved elsewhere or
            // removed, the id is not found and the drag becomes invalid.
            ItemInstanceModel? itemInstance = ItemInstance;
            if (itemInstance == null)
            {
                _isInvalid = true;
            }
            else
            {
                if (!args.Inventory.Model.TryGetSlotIndex(itemInstance.Id, out int _))
                {
                    _isInvalid = true;
                }
            }
        }

        if (!_isInvalid)
        {
            return;
        }

        // Cancelling the drag here means the item can no longer be dropped anywhere once it has
        // left its inventory.
        if (CandideExtendedInteractionsHandler.DraggedContent == this)
        {
            CandideExtendedInteractionsHandler.ResetDraggedContent();
        }
    }

    /// <summary>
    /// Returns null when the inventory is no longer active or when the slot at the stored index is
    /// empty.
    /// </summary>
    public ItemInstanceModel? ItemInstance
    {
        get
        {
            if (!GameState.ActiveInventories.TryGetValue(InventoryId, out SimpleInventory? inventory))
            {
                return null;
            }

            ItemInstanceModel? itemInstanceModel = inventory.Model.InventorySlots[_inventoryIndex];
            return itemInstanceModel;
        }
    }

    /// <summary>
    /// Returns true when the drop is accepted and false when it is rejected. The checks run in
    /// order: first the inventory must still be active and the index in range (IsValidComponent),
    /// then the content must not have been invalidated by an inventory change.
    /// </summary>
    public bool OnDroppedOnHolder(CandideHolderBase holder)
    {
        GameState.ActiveInventories.TryGetValue(InventoryId, out SimpleInventory? inventory);

        if (!IsValidComponent(inventory, Parent, _inventoryIndex))
        {
            return false;
        }

        if (_isInvalid)
        {
            return false;
        }

        // The outer switch picks what the item was dropped on, and each inner switch picks the
        // holder type the drag came from; combinations that are not handled return false.
        switch (holder.Type)
        {
            case CandideHolderType.InventorySlot:

                CandideInventorySlot? toInventorySlot = holder as CandideInventorySlot;
                if (toInventorySlot == null)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.InventorySlot} but not {nameof(CandideInventorySlot)}");
                    return false;
                }

                switch (Parent.Type)
                {
                    // Inventory slot to inventory slot is a plain swap. The coin sound plays when
                    // a currency item is moved into the local player's character inventory, and it
                    // plays before the swap is requested.
                    case CandideHolderType.InventorySlot:
                        if (toInventorySlot.Inventory.Model.Id == GameState.LocalPlayer.Character.Character.CharacterInventoryModel.InventoryId)
                        {
                            ItemInstanceModel? itemInstanceModel = inventory.Model.InventorySlots[_inventoryIndex];
                            if (itemInstanceModel != null && itemInstanceModel.Data.Flags.HasFlag(ItemFlag.IsCurrency))
                            {
                                SoundPlayer.PlayEventOneShot("event:/items/coin_pickup");
                            }
                        }

                        // The swap's result is not used; this branch returns true once the swap
                        // has been requested.
                        SimpleInventoryManager.ItemSwapAction(inventory.Model.Id, _inventoryIndex, toInventorySlot.Inventory.Model.Id, toInventorySlot.SlotIndex);
                        break;
                    case CandideHolderType.EquipmentSlot:
                        // Equipment slot to inventory slot. In both TryEquipAndSwapAction calls in
                        // this method, the inventory-side id and slot come first and the
                        // equipment-side pair second. The last argument is false here, where the
                        // item leaves the equipment, and true in the reverse call below.
                        return EquipmentManager.TryEquipAndSwapAction(toInventorySlot.Inventory.Model.Id, toInventorySlot.SlotIndex, inventory.Model.Id, _inventoryIndex, false);

                    case CandideHolderType.Undefined:
                    case CandideHolderType.StoreSlot:
                        throw new IxbelioDevelopmentException($"{nameof(ItemCalratecDraggableHolderContent)} should never be able to have a parent with Undefined type.");
                    default:
                        throw new NotImplementedException("Implement more xD");
                }
                return true;
            case CandideHolderType.EquipmentSlot:
                CandideEquipmentSlot? toEquipmentSlot = holder as CandideEquipmentSlot;
                if (toEquipmentSlot == null)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.EquipmentSlot} but not {nameof(CandideEquipmentSlot)}");
                    return false;
                }

                switch (Parent.Type)
                {
                    case CandideHolderType.Undefined:
                        throw new IxbelioDevelopmentException($"{nameof(ItemCalratecDraggableHolderContent)} should never be able to have a parent with Undefined type.");
                    case CandideHolderType.EquipmentSlot:
                        // Equipment slot to equipment slot is allowed when EquipmentSlotType gives
                        // both slots the same type. Otherwise it is allowed only when
                        // CheckSpecialOffHandMainHandConditions permits an off-hand item to move
                        // between the main-hand and off-hand slots.
                        if (EquipmentSimpleInventoryHelper.EquipmentSlotType[_inventoryIndex] != EquipmentSimpleInventoryHelper.EquipmentSlotType[toEquipmentSlot.SlotIndex] && !CheckSpecialOffHandMainHandConditions(toEquipmentSlot))
                        {
                            return false;
                        }

                        SimpleInventoryManager.ItemSwapAction(inventory.Model.Id, _inventoryIndex, toEquipmentSlot.Inventory.Model.Id, toEquipmentSlot.SlotIndex);

                        return true;
                    case CandideHolderType.InventorySlot:

                        // Inventory slot to equipment slot. The call's return value is not used;
                        // the drop is reported as accepted.
                        EquipmentManager.TryEquipAndSwapAction(inventory.Model.Id, _inventoryIndex, toEquipmentSlot.Inventory.Model.Id, toEquipmentSlot.SlotIndex, true);
                        return true;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

            case CandideHolderType.Undefined:
                return false;
            case CandideHolderType.StoreSlot:

                // Both the shop's item slots and its empty slots accept an item for sale.
                if (holder is not CandideItemShopSlot and not CandideEmptyShopSlot)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.StoreSlot} but not {nameof(CandideItemShopSlot)}");
                    return false;
                }

                switch (Parent.Type)
                {
                    // Items are sold only from inventory or equipment slots, and the sale's result
                    // becomes the drop's result. Dragging from one store slot onto another is
                    // refused.
                    case CandideHolderType.InventorySlot:
                        return ShopManager.TrySellItem(inventory.Model.Id, _inventoryIndex);
                    case CandideHolderType.EquipmentSlot:
                        return ShopManager.TrySellItem(inventory.Model.Id, _inventoryIndex);
                    case CandideHolderType.StoreSlot:
                        return false;
                    case CandideHolderType.Undefined:
                        throw new IxbelioDevelopmentException($"{nameof(ItemCalratecDraggableHolderContent)} should never be able to have a parent with Undefined type.");
                    default:
                        throw new NotImplementedException("Implement more xD");
                }

            case CandideHolderType.HotBarSlot:
                CandideHotBarSlot? hotBarSlot = holder as CandideHotBarSlot;
                if (hotBarSlot == null)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.HotBarSlot} but not {nameof(CandideHotBarSlot)}");
                    return false;
                }

                // Only items with usable data can go on the hot bar, and only when dragged from an
                // inventory slot. The hot bar slot is assigned the item instance itself.
                if (inventory.Model.InventorySlots[_inventoryIndex]?.Data.Usable == null)
                {
                    return false;
                }

                switch (Parent.Type)
                {
                    case CandideHolderType.InventorySlot:
                        return HotBarManager.AssignSlot(hotBarSlot, inventory.Model.InventorySlots[_inventoryIndex]!);
                    case CandideHolderType.EquipmentSlot:
                        return false;
                    case CandideHolderType.StoreSlot:
                        return false;
                    case CandideHolderType.Undefined:
                        throw new IxbelioDevelopmentException($"{nameof(ItemCalratecDraggableHolderContent)} should never be able to have a parent with Undefined type.");
                    default:
                        throw new NotImplementedException("Implement more xD");
                }

            case CandideHolderType.CoinSlot:
                CoinSlot? coinSlot = holder as CoinSlot;
                if (coinSlot == null)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.CoinSlot} but not {nameof(CoinSlot)}");
                    return false;
                }

                switch (Parent.Type)
                {
                    case CandideHolderType.InventorySlot:
                        // Dropping an item onto the coin slot converts it into money. Every one of
                        // these must hold: the coin slot has an inventory, that inventory tracks
                        // money, it is the local player's character inventory, and the item is
                        // flagged as currency.
                        if (coinSlot.Inventory == null)
                        {
                            return false;
                        }

                        if (coinSlot.Inventory.Model.Money == null)
                        {
                            return false;
                        }

                        if (coinSlot.Inventory.Model.Id != GameState.LocalPlayer.Character.Character.CharacterInventoryModel.InventoryId)
                        {
                            return false;
                        }

                        ItemInstanceModel? itemInstanceModel = inventory.Model.InventorySlots[_inventoryIndex];
                        if (itemInstanceModel == null || !itemInstanceModel.Data.Flags.HasFlag(ItemFlag.IsCurrency))
                        {
                            return false;
                        }

                        if (GameState.TryGetActiveInventory(coinSlot.Inventory.Model.Id, out SimpleInventory? targetInventory) && GameState.TryGetActiveInventory(inventory.Model.Id, out SimpleInventory? sourceInventory))
                        {
                            // The whole stack, StackCount, is converted in a single call.
                            SimpleInventoryManager.LootItemAmountIntoMoney(sourceInventory, _inventoryIndex, targetInventory, itemInstanceModel.StackCount);
                        }
                        return true;
                    case CandideHolderType.Undefined:
                    case CandideHolderType.EquipmentSlot:
                    case CandideHolderType.StoreSlot:
                    case CandideHolderType.CoinSlot:
                    case CandideHolderType.HotBarSlot:
                    case CandideHolderType.CitizenSlot:
                        return false;
                    default:
                        throw new NotImplementedException("Implement more xD");
                }

            case CandideHolderType.GiftSlot:
                ItemGiftSlot? itemGiftSlot = holder as ItemGiftSlot;
                if (itemGiftSlot == null)
                {
                    WarningHelper.Warning($"Target holder was of type {CandideHolderType.GiftSlot} but not {nameof(ItemGiftSlot)}");
                    return false;
                }

                switch (Parent.Type)
                {
                    case CandideHolderType.InventorySlot:
                        // The gift slot only records the inventory id and the item instance;
                        // nothing moves between inventories. Passing null as the amount makes the
                        // slot show the item's own stack count.
                        if (inventory.Model.InventorySlots[_inventoryIndex] == null)
                        {
                            return false;
                        }

                        itemGiftSlot.SetCommittedGift(inventory.Model.Id, inventory.Model.InventorySlots[_inventoryIndex]!, null);
                        return true;
                    case CandideHolderType.Undefined:
                    case CandideHolderType.EquipmentSlot:
                    case CandideHolderType.StoreSlot:
                    case CandideHolderType.CoinSlot:
                    case CandideHolderType.HotBarSlot:
                    case CandideHolderType.CitizenSlot:
                    case CandideHolderType.GiftSlot:
                        return false;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Dropping onto no holder sends a drop-item message with the item instance id and the player
    /// controller's current action direction. A true result means the message was sent.
    /// </summary>
    public bool OnDropped()
    {
        GameState.ActiveInventories.TryGetValue(InventoryId, out SimpleInventory? inventory);

        if (!IsValidComponent(inventory, Parent, _inventoryIndex))
        {
            return false;
        }

        ItemInstanceModel? itemInstance = inventory.Model.InventorySlots[_inventoryIndex];
        if (itemInstance == null)
        {
            WarningHelper.Warning("Dropped item was null");
            return false;
        }

        SimpleInventoryService.SendDropItem(new DropItemMessage
        {
            InventoryId = inventory.Model.Id,
            ItemInstanceId = itemInstance.Id,
            Direction = Globals.Game.PlayerController.ActionDirection
        });
        return true;
    }

    /// <summary>
    /// Shared precondition for both drop paths. Valid means the inventory is active, 0 &lt;= index
    /// &lt; slot count, and the parent is set. NotNullWhen lets callers use inventory and parent
    /// without further null checks after a true result. Each failure logs a warning for the first
    /// check that failed.
    /// </summary>
    private static bool IsValidComponent([NotNullWhen(true)] SimpleInventory? inventory, [NotNullWhen(true)] CandideHolderBase? parent, int inventoryIndex)
    {
        if (inventory == null)
        {
            WarningHelper.Warning($"{nameof(ItemCalratecDraggableHolderContent)}: No inventory is set");
            return false;
        }

        if (inventoryIndex >= inventory.Model.InventorySlots.Length)
        {
            WarningHelper.Warning($"{nameof(ItemCalratecDraggableHolderContent)}: Inventory index is larger than the inventory slots length");
            return false;
        }

        if (inventoryIndex < 0)
        {
            WarningHelper.Warning($"{nameof(ItemCalratecDraggableHolderContent)}: No inventory index is set");
            return false;
        }

        if (parent == null)
        {
            WarningHelper.Warning($"{nameof(ItemCalratecDraggableHolderContent)}: Parent is null");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Text shown over the dragged icon. For example, 7 items with MaxStackSize 20 give "7", while
    /// an item with MaxStackSize 1 gives an empty string. An empty slot or an inactive inventory
    /// also gives an empty string.
    /// </summary>
    public string GetStackInfo()
    {
        ItemInstanceModel? item = ItemInstance;
        ItemData? itemData = item?.Data;
        if (item != null && itemData != null)
        {
            if (itemData.MaxStackSize > 1)
            {
                return item.StackCount.ToString();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Decides, for an equipment-to-equipment drop between slots of different types, whether an
    /// off-hand item may go into the main-hand or off-hand slot. Only sources whose EquipmentType
    /// is OffHand can pass; every other source returns false.
    /// </summary>
    private bool CheckSpecialOffHandMainHandConditions(CandideEquipmentSlot targetEquipmentSlot)
    {
        if (!GameState.ActiveInventories.TryGetValue(InventoryId, out SimpleInventory? sourceInventory))
        {
            return false;
        }

        if (_inventoryIndex >= sourceInventory.Model.InventorySlots.Length)
        {
            return false;
        }

        EquippableItem? source = sourceInventory.Model.InventorySlots[_inventoryIndex]?.Data.Equippable;
        if (source == null)
        {
            return false;
        }

        ItemInstanceModel? targetItemInstance = targetEquipmentSlot.Inventory.Model.InventorySlots[targetEquipmentSlot.SlotIndex];

        // Into a main-hand slot, the source must count as main hand through IsMainHand's local
        // player flags. The slot must also be empty or hold an off-hand item, so the two items can
        // trade places.
        if (source.EquipmentType == EquipmentType.OffHand)
        {
            if (EquipmentSimpleInventoryHelper.EquipmentSlotType[targetEquipmentSlot.SlotIndex] == EquipmentType.MainHand)
            {
                if (targetItemInstance == null)
                {
                    if (IsMainHand(source))
                    {
                        return true;
                    }
                }
                else
                {
                    EquippableItem? targetEquippable = targetItemInstance.Data.Equippable;
                    if (IsOffHand(targetEquippable) && IsMainHand(source))
                    {
                        return true;
                    }
                }
            }
            else if (EquipmentSimpleInventoryHelper.EquipmentSlotType[targetEquipmentSlot.SlotIndex] == EquipmentType.OffHand)
            {
                // Into an off-hand slot, the move is allowed when the slot is empty or holds an
                // item IsMainHand accepts. IsOffHand(source) always holds here, because the outer
                // check already required an OffHand source.
                if (targetItemInstance == null)
                {
                    if (IsOffHand(source))
                    {
                        return true;
                    }
                }
                else
                {
                    EquippableItem? targetEquippable = targetItemInstance.Data.Equippable;
                    if (IsMainHand(targetEquippable) && IsOffHand(source))
                    {
                        return true;
                    }
                }
            }

        }

        return false;
    }

    /// <summary>
    /// Counts an item as main hand when its EquipmentType is MainHand. It also counts when the
    /// weapon class is Tome or Bow and the local player has the matching flag,
    /// tome_equip_in_main_hand or crossbow_equip_in_main_hand. A null item gives false.
    /// </summary>
    internal static bool IsMainHand(EquippableItem? equippableItem)
    {
        if (equippableItem?.WeaponStats?.Class.Type == WeaponTypeEnum.Tome && LocalPlayerFlags.HasFlag("tome_equip_in_main_hand"))
        {
            return true;
        }

        if (equippableItem?.WeaponStats?.Class.Type == WeaponTypeEnum.Bow && LocalPlayerFlags.HasFlag("crossbow_equip_in_main_hand"))
        {
            return true;
        }

        if (equippableItem?.EquipmentType == EquipmentType.MainHand)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only for a non-null item whose EquipmentType is OffHand; the local player flags play no
    /// part here.
    /// </summary>
    internal static bool IsOffHand(EquippableItem? equippableItem)
    {
        if (equippableItem == null)
        {
            return false;
        }

        return equippableItem.EquipmentType == EquipmentType.OffHand;
    }
}
