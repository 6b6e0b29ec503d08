/*
 * Drag contents for part of a stack. While the player drags part of a coin pile or item stack, one
 * of these classes wraps the real draggable content together with the amount split off, and
 * decides what happens when it lands. Both classes copy icon, parent holder and content type from
 * the wrapped content, so the drag looks like the original and only SplitValue differs. A drop
 * onto a holder branches first on the target holder type and then on the type of the holder the
 * content came from. It then calls the inventory, shop, gift or money managers with the split
 * amount. OnDropped instead drops the split amount out of its inventory in the player's action
 * direction. The item version also listens to inventory change events and cancels its own drag
 * once the source stack disappears or becomes smaller than the split.
 */
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Components.Holder;
using Calratec.CalratecUI.Components.Holder;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa;
using ObteRa.Helpers;
using ObteRa.ServerServices;
using Shared.Analytics;
using Shared.Helpers;
using Shared.Models.Items;
using System;
using System.Linq;

namespace Calratec.CandideUI
{
    /// <summary>
    /// For when a candide content just wants to hold some other mock values
    /// </summary>
    public class CandideSplitInventoryMoneyMockComponent : ICandideDraggableHolderContent
    {
        /// <summary>
        /// The wrapped coin content. Inventory, coin type and coin count are read from it at drop
        /// time, not copied at construction.
        /// </summary>
        public readonly MoneyCalratecDraggableHolderContent MoneyContent;

        /// <summary>
        /// Fixed at construction; unlike the item version, nothing can grow it afterwards.
        /// </summary>
        private readonly int _splitValue;
        public int SplitValue => _splitValue;
        public CandideHolderContentType ContentType { get; }
        public IconData IconData { get; }
        public CandideHolderBase Parent { get; }


        /// <summary>
        /// Parent is captured once here, so the branches below compare against the holder the coins
        /// were taken from when the split was made.
        /// </summary>
        public CandideSplitInventoryMoneyMockComponent(MoneyCalratecDraggableHolderContent moneyContent, int splitValue)
        {
            MoneyContent = moneyContent;
            _splitValue = splitValue;
            IconData = moneyContent.IconData;
            Parent = moneyContent.Parent;
            ContentType = moneyContent.ContentType;
        }

        public bool OnDroppedOnHolder(CandideHolderBase holder)
        {
            // A zero or negative split and an inventory without a money value are rejected first.
            // This also keeps the later uint cast from wrapping a negative number.
            if (_splitValue <= 0) return false;
            if (!MoneyContent.Inventory.Model.Money.HasValue) return false;

            // Taken before the switch so the coin-slot branch can tell a drop back into the same
            // inventory from a real transfer.
            Guid sourceInventory = MoneyContent.Inventory.Model.Id;


            // Only an inventory slot target can succeed. Undefined, equipment and store targets
            // return false, and any holder type without a case here, such as a coin slot, throws.
            switch (holder.Type)
            {
                
                case CandideHolderType.InventorySlot:
                    {
                        if (holder is CandideInventorySlot targetContent)
                        {
                            // The wrapped content's own coin count is checked, not the split, so
                            // an empty coin pile cannot be moved into a slot.
                            if (MoneyContent.CoinAmount == 0)
                            {
                                WarningHelper.Warning($"OnDroppedOnHolder: MoneyContent coin amount was 0");
                                return false;
                               
                            }



                            // The source holder decides the action. Only coins taken from a coin
                            // slot can move; the other listed sources end in false, and an
                            // unlisted source type throws.
                            switch (Parent.Type)
                            {
                                case CandideHolderType.Undefined:
                                case CandideHolderType.InventorySlot:
                                case CandideHolderType.StoreSlot:
                                case CandideHolderType.HotBarSlot:
                                case CandideHolderType.CitizenSlot:
                                    break;
                                //item should never become money, except in very rare cases like this
                                case CandideHolderType.EquipmentSlot: return false;

                                //change coin amounts
                                case CandideHolderType.CoinSlot:
                                    //do nothing, just swap it back
                                    if (sourceInventory == targetContent.Inventory.Model.Id) return true;


                                    // Moves _splitValue coins of this coin type from the source
                                    // inventory into the target inventory at the target slot
                                    // index; a split of 7 calls it with 7u. A failed swap breaks
                                    // out and the method returns false.
                                    if (SimpleInventoryManager.MoneySwapAction(sourceInventory, (uint)_splitValue, MoneyContent.CoinType, targetContent.Inventory.Model.Id, targetContent.SlotIndex, false))
                                    {
                                        // The money display sits two parents above the source
                                        // holder. When it is found, it is redrawn from the source
                                        // inventory's updated money value.
                                        if (Parent.Parent?.Parent is MoneyDisplay moneyDisplay)
                                        {
                                            moneyDisplay.SetMoney(MoneyContent.Inventory.Model.Money.Value);
                                        }
                                        return true;
                                    }
                                    break;

                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                            
                        }
                        break;
                    }
                default: throw new ArgumentOutOfRangeException();

                // These targets are accepted without any action and reach the final return false.
                case CandideHolderType.Undefined:
                case CandideHolderType.EquipmentSlot:
                case CandideHolderType.StoreSlot:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Needs the wrapped content to sit in a coin slot with a nonzero coin count; the money
        /// then leaves that slot's inventory.
        /// </summary>
        public bool OnDropped()
        {
            //we are dropping/picking the coins we are holding, meaning swapping coins in a slot (and thus changing how the money is distributed, yaaay)


            //theoretically, this should work, but we will have to update the visuals too! (we could just recreate the entire window, since we have all info, but that is not pretty. That should rather happen in simpleInventoryController)
            if (MoneyContent.Parent is CoinSlot coinSlot && MoneyContent.CoinAmount != 0)
            {
                // A coin slot without an inventory is warned about and reported as not handled.
                SimpleInventory inventory = coinSlot.Inventory;
                if(inventory == null)
                {
                    WarningHelper.Warning($"{nameof(CandideInventoryMoneySpecialInteractionsHandler)}: Inventory was null for coin slot");
                    return false;
                }

                // Converts coins to base money units. The split is widened to ulong before the
                // multiplication, so a split of 5 with a multiplier of 100 drops 500 without int
                // arithmetic.
                SimpleInventoryManager.DropMoney(
                    inventory,
                    (ulong)_splitValue * MoneyHelper.GetMultiplierForCoinType(coinSlot.CoinType),
                    Globals.Game.PlayerController.ActionDirection
                    );

                //now update the visual... (for some reason)
                MoneyDisplay moneyDisplay = coinSlot.Parent?.Parent as MoneyDisplay;
                // The display is only refreshed when one is found two parents up and the inventory
                // still reports a money value.
                if(moneyDisplay != null && coinSlot.Inventory.Model.Money.HasValue)
                {
                    moneyDisplay.SetMoney(coinSlot.Inventory.Model.Money.Value);
                }
                
                return true;

            }
            else{
                // A drop whose wrapped content is not in a coin slot, or whose coin count is zero,
                // ends in this development exception.
                throw new IxbelioDevelopmentException("Not thought of. Just return false?");
            }

        }

        /// <summary>
        /// Used as the stack text of the dragged content, so the drag shows the split amount.
        /// </summary>
        public string GetStackInfo()
        {
            return _splitValue.ToString();
        }
    }

    public class CandideSplitInventoryItemMockComponent : ICandideDraggableHolderContent
    {
        /// <summary>
        /// The wrapped item content. Its item instance and parent slot supply the source inventory
        /// id and source slot index for every operation below.
        /// </summary>
        public readonly ItemCalratecDraggableHolderContent ItemContent;

        /// <summary>
        /// Changed after construction only through IncreaseSplitValue, which keeps it at or below
        /// the item's stack count.
        /// </summary>
        public int SplitValue { get; private set; }
        public CandideHolderContentType ContentType { get; }
        public IconData IconData { get; }
        public CandideHolderBase Parent { get; }


        /// <summary>
        /// Set by the inventory change handler and never cleared. Once true, every drop onto a
        /// holder returns false.
        /// </summary>
        private bool _isInvalid = false;
        public CandideSplitInventoryItemMockComponent(ItemCalratecDraggableHolderContent itemContent, int splitValue)
        {
            ItemContent = itemContent;
            SplitValue = splitValue;
            IconData = itemContent.IconData;
            Parent = itemContent.Parent;
            ContentType = itemContent.ContentType;

            // The handler is removed only from inside itself: on the first event after this split
            // stops being dragged, or once it turns invalid. Until then the controller keeps a
            // reference to this object.
            SimpleInventoryController.InventoriesChanged += OnInventoriesChanged;
        }


        private void OnInventoriesChanged(GameStateActiveInventoriesArgs args)
        {
            // A split no longer dragged (dropped or cancelled) stops listening.
            if (CandideExtendedInteractionsHandler.DraggedContent != this)
            {
                SimpleInventoryController.InventoriesChanged -= OnInventoriesChanged;
                return;
            }

            // Only changes to the inventory the item came from are checked.
            if (args.InventoryId != ItemContent.InventoryId) return;
            
            //inventory was removed
            if (args.Inventory == null)
            {
                _isInvalid = true;
            }
            else
            {
                // Each failed check sets the sticky invalid flag: the instance is missing, it is
                // no longer in any slot of the inventory, or the split exceeds the current stack.
                // For example, a split of 6 becomes invalid once the stack drops to 4.
                ItemInstanceModel item = ItemContent.ItemInstance;
                if(item == null)
                {
                    _isInvalid = true;
                }
                else
                {
                    //item does not exist in inventory anymore
                    //means: get matching index of itemInstance. If not stack == -1, we are invalid
                    if (!args.Inventory.Model.TryGetSlotIndex(item.Id, out _))
                    {
                        _isInvalid = true;
                    }

                    //okay, either fix to amount that exists or refresh the split window (but that does nothing here)
                    else if (SplitValue > item.StackCount)
                    {
                        _isInvalid = true;
                    }
                }
            }

            // While still valid the handler stays subscribed, so later changes are checked as
            // well.
            if (!_isInvalid) return;

            SimpleInventoryController.InventoriesChanged -= OnInventoriesChanged;

            if (CandideExtendedInteractionsHandler.DraggedContent != this) return;
            // Clears the dragged content so the invalid split is no longer being dragged.
            CandideExtendedInteractionsHandler.ResetDraggedContent();
        }

        public bool OnDroppedOnHolder(CandideHolderBase holder)
        {
            // A split that the change handler marked invalid cannot land anywhere.
            if (_isInvalid) return false;

            // Dispatches on the target holder first. Inside each target case, Parent.Type (the
            // holder the item came from) picks the action.
            switch (holder.Type)
            {
                case CandideHolderType.EquipmentSlot:
                    {
                        if (holder is CandideEquipmentSlot targetContent)
                        {
                            if(ItemContent.ItemInstance == null)
                            {
                                WarningHelper.Warning($"{nameof(OnDroppedOnHolder)}: {nameof(ItemContent)} was null");
                                return false;
                            }
                            Guid? sourceInventory = ItemContent.ItemInstance.InventoryId;
                            if (sourceInventory == null)
                            {
                                WarningHelper.Warning($"{nameof(OnDroppedOnHolder)}: {nameof(ItemContent)} did not have an inventory");
                                return false;
                            }

                            // Only ammunition can be split into an equipment slot. Any other item,
                            // or one without equipment data, returns false.
                            if (ItemContent.ItemInstance?.Data.Equippable?.EquipmentType != EquipmentType.Ammo) return false;
                            // targetInventory holds the slot the item is dragged from, and its
                            // index is passed to SplitStack as the source slot. The cast throws if
                            // that parent is not a CandideInventorySlot.
                            CandideInventorySlot targetInventory = (CandideInventorySlot)ItemContent.Parent;
                            switch (Parent.Type)
                            {
                                case CandideHolderType.Undefined:
                                case CandideHolderType.StoreSlot:
                                case CandideHolderType.CoinSlot:
                                case CandideHolderType.HotBarSlot:
                                case CandideHolderType.CitizenSlot:
                                    break;
                                case CandideHolderType.EquipmentSlot:
                                    // Between equipment slots, the target index must be an
                                    // ammunition slot. SplitStack takes source inventory, target
                                    // inventory, amount, source slot and target slot, in that
                                    // order.
                                    if (!EquipmentSimpleInventoryHelper.AmmunitionSlots.Contains(targetContent.SlotIndex)) return false;
                                    //should check that they are same item or whatever kind of thing
                                    SimpleInventoryManager.SplitStack((Guid)sourceInventory, targetContent.Inventory.Model.Id, SplitValue, targetInventory.SlotIndex, targetContent.SlotIndex);
                                    return true;



                                case CandideHolderType.InventorySlot:
                                    // The holder must also be a CandideInventorySlot in an
                                    // ammunition slot index; otherwise the drop is refused.
                                    if (holder is CandideInventorySlot holderInventorySlot &&  EquipmentSimpleInventoryHelper.AmmunitionSlots.Contains(holderInventorySlot.SlotIndex))
                                    {
                                        //should check that they are same item or whatever kind of thing
                                        SimpleInventoryManager.SplitStack((Guid)sourceInventory, holderInventorySlot.Inventory.Model.Id, SplitValue, targetInventory.SlotIndex, holderInventorySlot.SlotIndex);
                                        return true;
                                    }
                                    return false;
                                default: throw new ArgumentOutOfRangeException();
                            }

                        }
                        break;
                    }
                case CandideHolderType.InventorySlot:
                    {
                        if (holder is CandideInventorySlot targetContent)
                        {
                            if(ItemContent.ItemInstance == null)
                            {
                                WarningHelper.Warning($"{nameof(OnDroppedOnHolder)}: {nameof(ItemContent)} was null");
                                return false;
                            }

                            Guid? sourceInventory = ItemContent.ItemInstance.InventoryId;
                            if (sourceInventory == null)
                            {
                                WarningHelper.Warning($"{nameof(OnDroppedOnHolder)}: {nameof(ItemContent)} did not have an inventory");
                                return false;
                            }
                            CandideInventorySlot targetInventory = (CandideInventorySlot)ItemContent.Parent;
                            switch (Parent.Type)
                            {
                                case CandideHolderType.Undefined:
                                case CandideHolderType.StoreSlot:
                                case CandideHolderType.CoinSlot:
                                case CandideHolderType.HotBarSlot:
                                case CandideHolderType.CitizenSlot:
                                    break;
                                case CandideHolderType.EquipmentSlot:
                                    // Coming out of equipment, it is the source slot index, not
                                    // the target's, that must be an ammunition slot.
                                    if (!EquipmentSimpleInventoryHelper.AmmunitionSlots.Contains(targetInventory.SlotIndex)) return false;
                                    SimpleInventoryManager.SplitStack((Guid)sourceInventory, targetContent.Inventory.Model.Id, SplitValue, targetInventory.SlotIndex, targetContent.SlotIndex);
                                    return true;
                                case CandideHolderType.InventorySlot:
                                    // A plain split from one inventory slot to another is issued
                                    // here, and the method then returns true below.
                                    SimpleInventoryManager.SplitStack((Guid)sourceInventory, targetContent.Inventory.Model.Id, SplitValue, targetInventory.SlotIndex, targetContent.SlotIndex);
                                    break;
                                default: throw new ArgumentOutOfRangeException();
                            }
                        }

                        return true;
                    }
                case CandideHolderType.StoreSlot:
                    {
                        // Both filled and empty shop slots accept a sale.
                        if (holder is not CandideItemShopSlot && holder is not CandideEmptyShopSlot)
                        {
                            WarningHelper.Warning($"{nameof(OnDroppedOnHolder)}: Target holder was of type {nameof(CandideHolderType.StoreSlot)} but not {nameof(CandideItemShopSlot)}");
                            return false;
                        }

                        //sell item
                        if(ItemContent.ItemInstance == null)
                        {
                            WarningHelper.Warning($"{nameof(OnDroppedOnHolder)}: {nameof(ItemContent)} was null");
                            return false;
                        }
                        // Only an item that belongs to an inventory can be sold. The slot cast
                        // below runs before the parent type is checked, so it applies to every
                        // parent type.
                        if (ItemContent.ItemInstance.InventoryId != null)
                        {
                            CandideInventorySlot inventorySlot = (CandideInventorySlot)ItemContent.Parent;

                            // From inventory or equipment, the result is the shop manager's answer
                            // to selling SplitValue items from the source slot.
                            return Parent.Type switch
                            {
                                CandideHolderType.InventorySlot => ShopManager.TrySellItem((Guid)ItemContent.ItemInstance.InventoryId, inventorySlot.SlotIndex, SplitValue),
                                CandideHolderType.EquipmentSlot => ShopManager.TrySellItem((Guid)ItemContent.ItemInstance.InventoryId, inventorySlot.SlotIndex, SplitValue),
                                CandideHolderType.StoreSlot=> false,//this does not work for buying from shop(as they dont have iteminstanceids)
                                CandideHolderType.Undefined => throw new IxbelioDevelopmentException($"{nameof(ItemCalratecDraggableHolderContent)} should never be able to have a parent with {nameof(CandideHolderType.Undefined)} type."),
                                _ => throw new NotImplementedException("Implement more xD")
                            };
                        }
                        else
                        {
                            WarningHelper.Warning($"{nameof(OnDroppedOnHolder)}: {nameof(ItemContent)} did not have an inventory");
                            return false;
                        }
                    }
                case CandideHolderType.CoinSlot:
                    {
                        if (holder is not CoinSlot coinSlot)
                        {
                            WarningHelper.Warning($"Target holder was of type {CandideHolderType.CoinSlot} but not {nameof(CoinSlot)}");
                            return false;
                        }
                        switch (Parent.Type)
                        {
                            // Items can be turned into money only from an inventory slot, into the
                            // local player's character inventory, and only if they carry the
                            // cash-in flag.
                            case CandideHolderType.InventorySlot:
                            {
                                if (coinSlot.Inventory == null) return false;
                                if (!coinSlot.Inventory.Model.Money.HasValue) return false;

                                CandideInventorySlot sourceInventorySlot = (CandideInventorySlot)ItemContent.Parent;

                                // A coin slot that belongs to any other inventory refuses the
                                // drop.
                                if (coinSlot.Inventory.Model.Id != GameState.LocalPlayer!.Character.Character.CharacterInventoryModel.InventoryId) return false;

                                ItemInstanceModel?[] sourceInventoryItemSlots = sourceInventorySlot.Inventory.Model.InventorySlots;
                                // The source slot index is bounds-checked before the array is
                                // read. An out-of-range index is reported to analytics and
                                // refused.
                                if(sourceInventoryItemSlots.Length <= sourceInventorySlot.SlotIndex || sourceInventorySlot.SlotIndex < 0)
                                {
                                    AnalyticsManager.TrackError($"Splitting into coinslot error: inventory had {sourceInventoryItemSlots.Length} slots, but source slot index was {sourceInventorySlot.SlotIndex}.");
                                    return false;
                                }

                                // The item is read from the live slot array rather than from the
                                // wrapped content, so the flag check uses what the slot holds now.
                                ItemInstanceModel?  sourceItem = sourceInventoryItemSlots[sourceInventorySlot.SlotIndex];
                                if(sourceItem == null || !sourceItem.Data.Flags.HasFlag(ItemFlag.CashsInToMoney)) return false;


                                

                                // The conversion is only requested when both inventories are
                                // currently active, but the method returns true after the checks
                                // above either way.
                                if(GameState.TryGetActiveInventory(coinSlot.Inventory.Model.Id, out SimpleInventory? moneyInventory) && GameState.TryGetActiveInventory(sourceInventorySlot.Inventory.Model.Id, out SimpleInventory? itemInventory))
                                {
                                    SimpleInventoryManager.LootItemAmountIntoMoney(itemInventory, sourceInventorySlot.SlotIndex, moneyInventory, SplitValue);
                                }

                                return true;
                                        }
                             // Coins can only come from items in inventory slots; every other
                             // listed source is refused.
                             case CandideHolderType.Undefined:
                            case CandideHolderType.EquipmentSlot:
                            case CandideHolderType.StoreSlot:
                            case CandideHolderType.CoinSlot:
                            case CandideHolderType.HotBarSlot:
                            case CandideHolderType.CitizenSlot:
                                return false;
                            default: throw new NotImplementedException("Implement more xD");
                        }

                        //do nothing for now - to be fair, this is very undefined
                        break;
                    }
                case CandideHolderType.GiftSlot:
                    {
                        if (holder is not ItemGiftSlot giftSlot)
                        {
                            WarningHelper.Warning($"Target holder was of type {CandideHolderType.GiftSlot} but not {nameof(ItemGiftSlot)}");
                            return false;
                        }

                        // Gifts can only be committed from an inventory slot.
                        switch (Parent.Type)
                        {
                            case CandideHolderType.InventorySlot:
                                {
                                    if (ItemContent.ItemInstance == null)
                                    {
                                        WarningHelper.Warning($"{nameof(OnDroppedOnHolder)}: {nameof(ItemContent)} was null");
                                        return false;
                                    }

                                    Guid? sourceInventory = ItemContent.ItemInstance.InventoryId;
                                    if (sourceInventory == null)
                                    {
                                        WarningHelper.Warning($"{nameof(OnDroppedOnHolder)}: {nameof(ItemContent)} did not have an inventory");
                                        return false;
                                    }
                                    // The gift slot receives the split amount rather than the
                                    // whole stack, for example 3 out of a stack of 10.
                                    giftSlot.SetCommittedGift(sourceInventory, ItemContent.ItemInstance, SplitValue);

                                    return true;
                                }
                            case CandideHolderType.Undefined:
                            case CandideHolderType.EquipmentSlot:
                            case CandideHolderType.StoreSlot:
                            case CandideHolderType.CoinSlot:
                            case CandideHolderType.HotBarSlot:
                            case CandideHolderType.CitizenSlot:
                            case CandideHolderType.GiftSlot:
                                return false;
                            default: throw new ArgumentOutOfRangeException();
                        }

                        //do nothing for now - to be fair, this is very undefined
                        break;
                    }
                // Hot bar targets refuse split items.
                case CandideHolderType.HotBarSlot:
                    {
                        return false;
                    }

                // Targets without a case here throw. Undefined, below, breaks and returns false.
                default: throw new ArgumentOutOfRangeException();

                case CandideHolderType.Undefined: break;
            }

            return false;
        }

        /// <summary>
        /// Sends a drop request for SplitValue items of this instance in the player's action
        /// direction. It returns true as soon as the message is sent, so the outcome is left to the
        /// service.
        /// </summary>
        public bool OnDropped()
        {
            // Only an item that sits in an inventory slot and still has an instance can be
            // dropped.
            if (ItemContent.Parent is not CandideInventorySlot inventorySlot || ItemContent.ItemInstance == null) return false;

            SimpleInventoryService.SendDropItem(new DropItemMessage
            {
                InventoryId = inventorySlot.Inventory.Model.Id,
                DropAmount = SplitValue,
                ItemInstanceId = ItemContent.ItemInstance.Id,
                Direction = Globals.Game.PlayerController.ActionDirection
            });
            return true;
        }

        /// <summary>
        /// Used as the stack text of the drag, so the split amount is shown.
        /// </summary>
        public string GetStackInfo()
        {
            return SplitValue.ToString();
        }

        /// <summary>
        /// Increase the number of items split. Throws if more to split than exists.
        /// </summary>
        /// <param name="i"></param>
        public void IncreaseSplitValue(int i)
        {
            //well this should never happen
            if (ItemContent.ItemInstance == null) return;

            // A missing instance makes the call return without change. For example, a split of 3
            // from a stack of 5 can grow by 2 to reach 5, while growing by 3 would reach 6 and
            // throws.
            if (SplitValue + i > ItemContent.ItemInstance.StackCount)
            {
                throw new IxbelioDevelopmentException("Handle this outside. It should reasonbly convert the split item into a full item move");
            }

            SplitValue += i;
        }
    }
}
