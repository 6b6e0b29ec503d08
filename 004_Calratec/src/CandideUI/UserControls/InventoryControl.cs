using System;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.Toolkit;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Models.Items;

namespace Calratec.CandideUI.UserControls
{
    public class InventoryControl : CandideUiContainerSingleItem
    {
        private SimpleInventory? _inventory;

        public SimpleInventory? Inventory
        {
            get => _inventory;
            set
            {
                // Assigning the same instance again is a no-op, so the slots are not rebuilt and
                // the money display is not refreshed.
                if (_inventory == value) return;

                // A different instance carrying the same model Id is rejected outright, because
                // two live objects for one inventory would let the slots and the game state drift
                // apart.
                if (_inventory != null && value != null && _inventory.Model.Id == value.Model.Id) throw new IxbelioDevelopmentException("If this happened, it means we got multiple references pointing at the same inventory. Double check if you have created a new instance of the inventory without checking in the GameState first.");

                _inventory = value;

                // The error wrapper is only marked as loaded once a non-null inventory arrives;
                // setting null afterwards does not undo this.
                if (_inventory != null) _errorTextWrapper.FinishedLoading();
                // Money must be refreshed before the slots are rebuilt so the display matches the
                // new inventory, or is hidden when the new one holds no money.
                InvalidateMoneyDisplay();
                InvalidateSlots();
            }
        }

        /// <summary>
        /// Updates the visual status of the MoneyDisplay based on whether or not the current inventory holds money.
        /// </summary>
        private void InvalidateMoneyDisplay()
        {
            // A null Money means this inventory type holds no coins at all, which is different
            // from holding zero coins.
            ulong? currentMoney = _inventory?.Model.Money;

            if (currentMoney != null)
            {
                // The handlers are wired only once, keyed on the first holder. The holders'
                // Inventory is set in the same block, so a later inventory that holds money keeps
                // the holders pointing at the first one.
                if (MoneyDisplay.CoinsDisplay.Coin1Holder.OnDropMoney == null)
                {
                    MoneyDisplay.CoinsDisplay.Coin1Holder.OnDropMoney = OnDropMoney;
                    MoneyDisplay.CoinsDisplay.Coin2Holder.OnDropMoney = OnDropMoney;
                    MoneyDisplay.CoinsDisplay.Coin3Holder.OnDropMoney = OnDropMoney;
                    MoneyDisplay.CoinsDisplay.Coin4Holder.OnDropMoney = OnDropMoney;
                    
                    MoneyDisplay.CoinsDisplay.Coin1Holder.OnMouseRightClickFunc = OnMoneyRightClick;
                    MoneyDisplay.CoinsDisplay.Coin2Holder.OnMouseRightClickFunc = OnMoneyRightClick;
                    MoneyDisplay.CoinsDisplay.Coin3Holder.OnMouseRightClickFunc = OnMoneyRightClick;
                    MoneyDisplay.CoinsDisplay.Coin4Holder.OnMouseRightClickFunc = OnMoneyRightClick;
                    
                    MoneyDisplay.CoinsDisplay.Coin1Holder.OnMouseSpecialClickFunc = OnMoneySpecialClick;
                    MoneyDisplay.CoinsDisplay.Coin2Holder.OnMouseSpecialClickFunc = OnMoneySpecialClick;
                    MoneyDisplay.CoinsDisplay.Coin3Holder.OnMouseSpecialClickFunc = OnMoneySpecialClick;
                    MoneyDisplay.CoinsDisplay.Coin4Holder.OnMouseSpecialClickFunc = OnMoneySpecialClick;

                    MoneyDisplay.CoinsDisplay.Coin1Holder.Inventory = _inventory;
                    MoneyDisplay.CoinsDisplay.Coin2Holder.Inventory = _inventory;
                    MoneyDisplay.CoinsDisplay.Coin3Holder.Inventory = _inventory;
                    MoneyDisplay.CoinsDisplay.Coin4Holder.Inventory = _inventory;
                }


                MoneyDisplay.Enabled = true;
                MoneyDisplay.Visible = true;
                // SetMoney is called with true here and after a drop, but UpdateSlots passes false
                // for its routine refresh.
                MoneyDisplay.SetMoney(currentMoney.Value, true);
            }
            else
            {
                // Disabling and hiding the display drops any space reserved by the constructor,
                // since Visible becomes false.
                MoneyDisplay.Enabled = false;
                MoneyDisplay.Visible = false;
            }
        }

        private bool OnMoneySpecialClick(CoinSlot arg)
        {
            // Without an inventory the click is reported as unhandled (false), so the holder falls
            // back to its own behaviour.
            if (_inventory == null) return false;

            // The callback's return value decides whether the click counts as handled; no
            // subscriber also means false.
            return Money_OnMouseSpecialClickFunc?.Invoke(new InventoryControlMoney_OnMouseSpecialClickArgs()
            {
                Inventory = _inventory,
                Slot = arg,
                Index = arg.CoinType
            }) ?? false;
        }

        private bool OnMoneyRightClick(CoinSlot arg)
        {
            if (_inventory == null) return false;

            return Money_OnMouseRightClickFunc?.Invoke(new InventoryControlMoney_OnMouseRightClickArgs()
            {
                Inventory = _inventory,
                Slot = arg,
                Index = arg.CoinType
            }) ?? false;
        }

        /// <summary>
        /// Called when money is dropped from a coin holder. Updates <see cref="MoneyDisplay"/> to the remaining amount
        /// and drops the money in the direction the player is facing.
        /// </summary>
        private bool OnDropMoney(CoinSlot arg1, ulong amount)
        {
            // Returns false, so nothing is dropped, when there is no inventory or the inventory
            // holds no money.
            if (_inventory == null || _inventory.Model.Money == null) return false;
            // The amount must not exceed the balance; the subtraction below is on ulong and would
            // wrap around otherwise.
            if (amount > _inventory.Model.Money) return false;

            // The display is updated to the remaining amount before the manager performs the drop,
            // so it shows the new balance right away. For example, with 500 coins and a drop of
            // 120 it shows 380.
            MoneyDisplay.SetMoney(_inventory.Model.Money.Value - amount, true);
            // The player's facing is snapped to one of eight directions to decide where the
            // dropped coins land.
            SimpleInventoryManager.DropMoney(_inventory, amount, VectorExtension.DirectionTo8Direction(Globals.Game.Player.Direction));
            return true;
        }

        public readonly CandideGrid Grid = new CandideGrid();
        int _columnCount = 6;

        public int ColumnCount
        {
            get => _columnCount;
            set
            {
                // Rebuilding only on a real change avoids recreating every slot control when the
                // same value is set.
                if (value == _columnCount) return;
                _columnCount = value;
                InvalidateSlots();
            }
        }

        private readonly CandideVerticalStackPanel _mainPanel = new CandideVerticalStackPanel();

        public readonly MoneyDisplay MoneyDisplay;
        private readonly CandideErrorTextWrapper _errorTextWrapper;

        /// <summary>
        /// The direction in which the tooltip of a hovered inventory slot grows.
        /// </summary>
        public CandideTooltipGrowthDirection PreferredTooltipGrowthDirection = CandideTooltipGrowthDirection.Right;

        public InventoryControl(bool reserveMoneyDisplaySpace = false, bool showMoneyValue = true)
        {
            // When space is reserved, the display has a fixed 116x34 size even while disabled, so
            // the layout does not shift once money appears.
            MoneyDisplay = new MoneyDisplay()
            {
                Visible = reserveMoneyDisplaySpace,
                Enabled = false,
                Width = reserveMoneyDisplaySpace ? 116 : null,
                Height = reserveMoneyDisplaySpace ? 34 : null,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            _mainPanel.AddChild(Grid);

            // With showMoneyValue false the display is never added to the panel, although
            // InvalidateMoneyDisplay still toggles its flags.
            if (showMoneyValue)
            {
                _mainPanel.AddChild(MoneyDisplay);
            }
            // The wrapper contains the whole main panel, so an error message can replace the grid
            // and coins as a unit.
            _errorTextWrapper = new CandideErrorTextWrapper(_mainPanel)
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            SetChild(_errorTextWrapper);
            ShowMoneyValue = showMoneyValue;
        }

        public void InvalidateSlots()
        {
            // A column count of zero would make the modulo and division below throw, so the slots
            // are simply left untouched.
            if (ColumnCount == 0) return; //not ready to set slots

            // All slot controls are recreated from scratch, so any per-slot state held by the old
            // controls is lost.
            Grid.ClearChildren();
            if (Inventory != null)
                for (int i = 0; i < Inventory!.Model.InventorySlots.Length; i++)
                {
                    // Slots are laid out row by row. With 6 columns, index 13 lands in column 1,
                    // row 2.
                    var slot = new CandideInventorySlot(Inventory, i)
                    {
                        GridColumn = i % ColumnCount,
                        GridRow = i / ColumnCount,
                        Margin = new CandideThickness(1),
                        OnMouseRightClickFunc = Slot_OnMouseRightClick,
                        OnMouseSpecialClickFunc = Slot_OnMouseSpecialClick,
                        GetPreferredTooltipGrowthDirection = () => PreferredTooltipGrowthDirection
                    };

                    if (Inventory.Model.InventoryType == InventoryType.Trash)
                    {
                        slot.DropSoundEvent = "event:/interface/player inventory/ui_inventory_trash";
                    }

                    Grid.AddChild(slot);
                    // Each slot is updated right after being added so it shows its item
                    // immediately, without waiting for UpdateSlots.
                    slot.Update();
                }

            InvalidateMeasure();
        }

        /// <summary>
        /// Wrapper for <see cref="OnMouseSpecialClickFunc"/>, made to suit the input of <see cref="CandideInventorySlot"/>'s.
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        private bool Slot_OnMouseSpecialClick(CandideInventorySlot slot)
        {
            var index = slot.SlotIndex;
            var itemInstance = slot.Inventory.Model.InventorySlots[index];

            // Empty slots are never forwarded, so handlers always receive a non-null ItemInstance
            // from this control.
            if (itemInstance == null) return false;
            if (_inventory == null) return false;
            // Clicks are ignored while something is being dragged, so a click during a drag cannot
            // also trigger a slot action.
            if (CandideExtendedInteractionsHandler.DraggedContent != null) return false;

            return OnMouseSpecialClickFunc?.Invoke(new InventoryControlOnMouseSpecialClickArgs()
            {
                ItemInstance = itemInstance,
                Inventory = _inventory,
                Index = index,
                Slot = slot
            })??false;
        }

        public Func<InventoryControlOnMouseRightClickArgs, bool>? OnMouseRightClickFunc;

        /// <summary>
        /// Wrapper for <see cref="OnMouseRightClickFunc"/>, made to suit the input of <see cref="CandideInventorySlot"/>'s.
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        private bool Slot_OnMouseRightClick(CandideInventorySlot slot)
        {
            var index = slot.SlotIndex;
            var itemInstance = slot.Inventory.Model.InventorySlots[index];

            if (itemInstance == null) return false;
            if (_inventory == null) return false;
            if (CandideExtendedInteractionsHandler.DraggedContent != null) return false;
            
            return OnMouseRightClickFunc?.Invoke(new InventoryControlOnMouseRightClickArgs()
            {
                ItemInstance = itemInstance,
                Inventory = _inventory,
                Index = index,
                Slot = slot
            })??false;
        }

        public Func<InventoryControlOnMouseSpecialClickArgs, bool>? OnMouseSpecialClickFunc;

        public Func<InventoryControlMoney_OnMouseRightClickArgs, bool>? Money_OnMouseRightClickFunc;
        public Func<InventoryControlMoney_OnMouseSpecialClickArgs, bool>? Money_OnMouseSpecialClickFunc;

        public bool ShowMoneyValue;

        public void UpdateSlots()
        {
            if (Inventory == null) return;

            // Only CandideInventorySlot children are refreshed; any other child only produces a
            // warning.
            foreach (var child in Grid.ChildrenEnumerable)
                if (child is not CandideInventorySlot slot)
                {
                    WarningHelper.Warning("InventoryControl: Child wasn't CandideInventorySlot");
                }
                else
                {
                    slot.Update();
                }

            if (Inventory.Model.Money != null)
            {
                // Passes false, unlike the calls made on an inventory change or a drop.
                MoneyDisplay.SetMoney(Inventory.Model.Money.Value, false);
            }
        }

        public void DisplayErrorMessage(string message)
        {
            _errorTextWrapper.ShowError(message);
        }

        public void ResetErrorMessage()
        {
            _errorTextWrapper.ShowingError = false;
        }
    }

    /// <summary>
    /// A class for defining the parameters given to <see cref="InventoryControl.OnMouseRightClickFunc"/>.
    /// </summary>
    public class InventoryControlOnMouseRightClickArgs
    {
        /// <summary>
        /// The slot that is being referenced, this is the visible slot by the user.
        /// </summary>
        public required CandideInventorySlot Slot;

        /// <summary>
        /// The inventory that is being referenced, simple wrapper for <see cref="Slot"/>'s Inventory that really shouldn't ever be null.
        /// </summary>
        public required SimpleInventory Inventory;
        
        /// <summary>
        /// The item instance that is being referenced, if this is null, then the slot was not an eligible one to be clicked on.
        /// </summary>
        public ItemInstanceModel? ItemInstance;

        /// <summary>
        /// The index of <see cref="Inventory"/>'s InventorySlot array that this referenced, generally should be <see cref="Slot"/>'s SlotIndex.
        /// </summary>
        public int Index;
    }
    /// <summary>
    /// A class for defining the parameters given to <see cref="InventoryControl.OnMouseSpecialClickFunc"/>.
    /// </summary>
    public class InventoryControlOnMouseSpecialClickArgs
    {
        /// <summary>
        /// The slot that is being referenced, this is the visible slot by the user.
        /// </summary>
        public required CandideInventorySlot Slot;

        /// <summary>
        /// The inventory that is being referenced, simple wrapper for <see cref="Slot"/>'s Inventory that really shouldn't ever be null.
        /// </summary>
        public required SimpleInventory Inventory;
        
        /// <summary>
        /// The item instance that is being referenced, if this is null, then the slot was not an eligible one to be clicked on.
        /// </summary>
        public ItemInstanceModel? ItemInstance;

        /// <summary>
        /// The index of <see cref="Inventory"/>'s InventorySlot array that this referenced, generally should be <see cref="Slot"/>'s SlotIndex.
        /// </summary>
        public int Index;
    }

    public class InventoryControlMoney_OnMouseRightClickArgs
    {
        /// <summary>
        /// The money slot that is being referenced, this is the visible slot by the user.
        /// </summary>
        public required CoinSlot Slot;

        /// <summary>
        /// The inventory that money is being referenced from, this will mostly be equal to what is given by <see cref="InventoryControl.Inventory"/>.
        /// </summary>
        public required SimpleInventory Inventory;

        /// <summary>
        /// The currently looked at index of the money slot, generally should equal <see cref="Slot"/>'s value of CoinType, allowing for easy translation between the two.
        /// </summary>
        public int Index;
    }
    public class InventoryControlMoney_OnMouseSpecialClickArgs
    {
        /// <summary>
        /// The money slot that is being referenced, this is the visible slot by the user.
        /// </summary>
        public required CoinSlot Slot;

        /// <summary>
        /// The inventory that money is being referenced from, this will mostly be equal to what is given by <see cref="InventoryControl.Inventory"/>.
        /// </summary>
        public required SimpleInventory Inventory;

        /// <summary>
        /// The currently looked at index of the money slot, generally should equal <see cref="Slot"/>'s value of CoinType, allowing for easy translation between the two.
        /// </summary>
        public int Index;
    }
}
