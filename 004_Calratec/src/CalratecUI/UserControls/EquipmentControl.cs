/*
 * Shows an equipment inventory as fifteen slots at fixed positions inside a panel. An error-text
 * wrapper around that panel is the control's only child. Mounting subscribes to inventory change
 * notifications and looks up the local player's equipment inventory. Assigning that inventory
 * rebuilds the slots, wires controller navigation between them and refreshes their locked state.
 * Right-clicking a filled slot unequips into the local player's inventory, and the special click
 * is passed to a caller-supplied function. Later notifications for the same inventory either
 * refresh the existing slots or, when they carry no inventory, raise OnInventoryError.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared.Models.Items;
using Calratec.CandideUI;
using Calratec.CandideUI.UserControls;
using Calratec.CandideUI.Windows;

namespace Calratec.CalratecUI.UserControls;

public class EquipmentControl : CandideUiContainerSingleItem
{
    /// <summary>
    /// Raised with a null sender when a change notification for the shown inventory carries a null
    /// inventory.
    /// </summary>
    public event EventHandler OnInventoryError;
    
    private SimpleInventory _inventory;
    /// <summary>
    /// Each slot is bound to the inventory it was created with, so a different reference rebuilds
    /// every slot. Setting the same reference again does nothing. A non-null value also tells the
    /// error wrapper that loading finished.
    /// </summary>
    public SimpleInventory Inventory
    {
        get => _inventory;
        set
        {
            if (ReferenceEquals(_inventory, value))
            {
                return;
            }
            _inventory = value;
            if (_inventory != null)
            {
                _errorTextWrapper.FinishedLoading();
            }
            InvalidateSlots();
        }
    }

    /// <summary>
    /// Wraps the slot panel, and DisplayErrorMessage shows its messages.
    /// </summary>
    private readonly CandideErrorTextWrapper _errorTextWrapper;

    /// <summary>
    /// Slots in creation order. The navigation wiring in InvalidateSlots uses these list positions,
    /// not inventory slot indexes.
    /// </summary>
    private readonly List<CandideEquipmentSlot> _slots = [];

    private Guid? _entityId;

    public Guid? EntityId
    {
        get => _entityId;
        set
        {
            if (_entityId == value)
            {
                return;
            }

            _entityId = value;
        }
    }
    
    readonly CandidePanel _slotsPanel;

    /// <summary>
    /// Receives the special click on a filled slot. When it is null, the click reports false.
    /// </summary>
    public Func<InventoryControlOnMouseSpecialClickArgs, bool> OnMouseSpecialClickFunc;

    public EquipmentControl()
    {
        _slotsPanel = new CandidePanel
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        };
        _errorTextWrapper = new CandideErrorTextWrapper(_slotsPanel)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        };
        
        SetChild(_errorTextWrapper);
    }

    /// <summary>
    /// x and y are unscaled layout units multiplied by CandideUiSystem.Scale. i is the inventory
    /// slot index shown, which differs from the slot's position in _slots.
    /// </summary>
    private CandideEquipmentSlot CreateSlot(int x, int y, int i)
    {
        return new CandideEquipmentSlot(Inventory, i)
        {
            OnMouseRightClickFunc = Slot_OnMouseRightClick,
            OnMouseSpecialClickFunc = Slot_OnMouseSpecialClick,
            GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
            Left = x * CandideUiSystem.Scale,
            Top = y * CandideUiSystem.Scale,
            HolderStyle = HolderStyle.Gold,
        };
    }

    /// <summary>
    /// The list and the panel are both cleared first, so a null inventory leaves an empty panel
    /// rather than stale slots.
    /// </summary>
    private void InvalidateSlots()
    {
        _slots.Clear();
        _slotsPanel.ClearChildren();
        InvalidateMeasure();

        if (Inventory == null)
        {
            return;
        }
        
        // Each call is (x, y, inventory slot index). List positions 0 to 3 form the bottom row at
        // y 155 and show inventory slots 11 to 14.
        _slots.Add(CreateSlot(9, 155, 11));
        _slots.Add(CreateSlot(38, 155, 12));
        _slots.Add(CreateSlot(67, 155, 13));
        _slots.Add(CreateSlot(96, 155, 14));
        
        
        // List positions 4 to 6 form the centre column at x 53 and show inventory slots 0 to 2.
        _slots.Add(CreateSlot(53, 12, 0));
        _slots.Add(CreateSlot(53, 43, 1));
        _slots.Add(CreateSlot(53, 74, 2));

        // List positions 7 to 10 form the row at y 120. The last of them shows inventory slot 5,
        // not 9.
        _slots.Add(CreateSlot(9, 120, 6));
        _slots.Add(CreateSlot(38, 120, 7));
        _slots.Add(CreateSlot(67, 120, 8));
        _slots.Add(CreateSlot(96, 120, 5));

        // List positions 11 and 12 sit left of the centre column at x 18, and 13 and 14 sit right
        // of it at x 88.
        _slots.Add(CreateSlot(18, 53, 3));
        _slots.Add(CreateSlot(18, 82, 9));
        _slots.Add(CreateSlot(88, 53, 4));
        _slots.Add(CreateSlot(88, 82, 10));
        
        // Targets are list positions that follow the layout. For example, position 0 at (9, 155)
        // goes up to position 7 at (9, 120), directly above it. Reordering the Add calls above
        // changes every link. Directions not set on a slot get no handler.
        _slots[0].OnControllerNavigatedRight = () => _slots[1].RequestFocus();
        _slots[0].OnControllerNavigatedUp = () => _slots[7].RequestFocus();
        
        _slots[1].OnControllerNavigatedRight = () => _slots[2].RequestFocus();
        _slots[1].OnControllerNavigatedLeft = () => _slots[0].RequestFocus();
        _slots[1].OnControllerNavigatedUp = () => _slots[8].RequestFocus();
        
        _slots[2].OnControllerNavigatedRight = () => _slots[3].RequestFocus();
        _slots[2].OnControllerNavigatedLeft = () => _slots[1].RequestFocus();
        _slots[2].OnControllerNavigatedUp = () => _slots[9].RequestFocus();
        
        _slots[3].OnControllerNavigatedLeft = () => _slots[2].RequestFocus();
        _slots[3].OnControllerNavigatedUp = () => _slots[10].RequestFocus();
        
        _slots[7].OnControllerNavigatedRight = () => _slots[8].RequestFocus();
        _slots[7].OnControllerNavigatedUp = () => _slots[12].RequestFocus();
        _slots[7].OnControllerNavigatedDown = () => _slots[0].RequestFocus();
        
        _slots[8].OnControllerNavigatedRight = () => _slots[9].RequestFocus();
        _slots[8].OnControllerNavigatedLeft = () => _slots[7].RequestFocus();
        _slots[8].OnControllerNavigatedUp = () => _slots[6].RequestFocus();
        _slots[8].OnControllerNavigatedDown = () => _slots[1].RequestFocus();
        
        _slots[9].OnControllerNavigatedRight = () => _slots[10].RequestFocus();
        _slots[9].OnControllerNavigatedLeft = () => _slots[8].RequestFocus();
        _slots[9].OnControllerNavigatedUp = () => _slots[6].RequestFocus();
        _slots[9].OnControllerNavigatedDown = () => _slots[2].RequestFocus();
        
        _slots[10].OnControllerNavigatedLeft = () => _slots[9].RequestFocus();
        _slots[10].OnControllerNavigatedUp = () => _slots[14].RequestFocus();
        _slots[10].OnControllerNavigatedDown = () => _slots[3].RequestFocus();

        // Position 6, the lowest centre slot, links the side columns to the centre: left to 12,
        // right to 14, down to 8.
        _slots[6].OnControllerNavigatedRight = () => _slots[14].RequestFocus();
        _slots[6].OnControllerNavigatedLeft = () => _slots[12].RequestFocus();
        _slots[6].OnControllerNavigatedUp = () => _slots[5].RequestFocus();
        _slots[6].OnControllerNavigatedDown = () => _slots[8].RequestFocus();
        
        _slots[5].OnControllerNavigatedRight = () => _slots[13].RequestFocus();
        _slots[5].OnControllerNavigatedLeft = () => _slots[11].RequestFocus();
        _slots[5].OnControllerNavigatedUp = () => _slots[4].RequestFocus();
        _slots[5].OnControllerNavigatedDown = () => _slots[6].RequestFocus();
        
        _slots[4].OnControllerNavigatedRight = () => _slots[13].RequestFocus();
        _slots[4].OnControllerNavigatedLeft = () => _slots[11].RequestFocus();
        _slots[4].OnControllerNavigatedDown = () => _slots[5].RequestFocus();

        _slots[12].OnControllerNavigatedRight = () => _slots[6].RequestFocus();
        _slots[12].OnControllerNavigatedUp = () => _slots[11].RequestFocus();
        _slots[12].OnControllerNavigatedDown = () => _slots[7].RequestFocus();
        
        _slots[11].OnControllerNavigatedRight = () => _slots[5].RequestFocus();
        _slots[11].OnControllerNavigatedDown = () => _slots[12].RequestFocus();
        
        _slots[14].OnControllerNavigatedLeft = () => _slots[6].RequestFocus();
        _slots[14].OnControllerNavigatedUp = () => _slots[13].RequestFocus();
        _slots[14].OnControllerNavigatedDown = () => _slots[10].RequestFocus();
        
        _slots[13].OnControllerNavigatedLeft = () => _slots[5].RequestFocus();
        _slots[13].OnControllerNavigatedDown = () => _slots[14].RequestFocus();

        // Slots join the panel only after wiring, and then UpdateSlots sets their initial locked
        // state.
        foreach (var slot in _slots)
        {
            _slotsPanel.AddChild(slot);
        }

        UpdateSlots();
    }

    /// <summary>
    /// Returns false without acting when the slot is empty, no inventory is set, something is being
    /// dragged, or the local player's inventory isn't found. Otherwise it returns the unequip
    /// attempt's result.
    /// </summary>
    private bool Slot_OnMouseRightClick(CandideInventorySlot slot)
    {
        var index = slot.SlotIndex;

        // The item is read from the slot's own inventory at its inventory slot index.
        var itemInstance = slot.Inventory.Model.InventorySlots[index];
        if (itemInstance is null)
        {
            return false;
        }

        if (Inventory is null)
        {
            return false;
        }

        if (CandideExtendedInteractionsHandler.DraggedContent is not null)
        {
            return false;
        }

        if (!GameState.TryGetLocalPlayerInventory(out var playerInventory))
        {
            return false;
        }

        return EquipmentManager.TryUnequipItem(Inventory, playerInventory, index);
    }

    /// <summary>
    /// Refreshes each slot and locks it when any held item has an extra equipment type that maps to
    /// that slot's index. Every inventory slot is scanned for each slot. Does nothing while no
    /// inventory is set.
    /// </summary>
    public void UpdateSlots()
    {
        if (Inventory is null)
        {
            return;
        }
        foreach (var slot in _slots)
        {
            slot.Update();
            bool locked = false;
            foreach (var item in Inventory.Model.InventorySlots)
            {
                // Empty slots and items without an Equippable or an extra type give null and are
                // skipped.
                var equipmentType = item?.Data.Equippable?.ExtraEquipmentType;
                if (equipmentType is not null)
                {
                    int typeIndex = EquipmentSimpleInventoryHelper.GetInventorySlotIndexForType(equipmentType.Value);
                    if (typeIndex == slot.SlotIndex)
                    {
                        locked = true;
                        break;
                    }
                }
            }
            slot.IsLocked = locked;
        }
    }

    public void DisplayErrorMessage(string message)
    {
        _errorTextWrapper.ShowError(message);
    }

    /// <summary>
    /// Uses the same guards as the right click. On success it packs the item, inventory, index and
    /// slot into args for OnMouseSpecialClickFunc.
    /// </summary>
    private bool Slot_OnMouseSpecialClick(CandideInventorySlot slot)
    {
        var index = slot.SlotIndex;

        var itemInstance = slot.Inventory.Model.InventorySlots[index];
        if (itemInstance is null)
        {
            return false;
        }

        if (_inventory is null)
        {
            return false;
        }

        if (CandideExtendedInteractionsHandler.DraggedContent is not null)
        {
            return false;
        }

        return OnMouseSpecialClickFunc?.Invoke(new InventoryControlOnMouseSpecialClickArgs
        {
            ItemInstance = itemInstance,
            Inventory = _inventory,
            Index = index,
            Slot = slot,
        }) ?? false;
    }

    protected override void OnMount()
    {
        base.OnMount();

        // Subscribes before fetching the inventory. OnDismount removes this same handler, so the
        // two must stay paired.
        SimpleInventoryController.InventoriesChanged += OnInventoryChanged;

        // If no active inventory is found for the local player's equipment id, Inventory keeps its
        // previous value.
        if (GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.EquipmentInventoryId, out var inventory))
        {
            Inventory = inventory;
        }
    }

    protected override void OnDismount()
    {
        SimpleInventoryController.InventoriesChanged -= OnInventoryChanged;
        
        base.OnDismount();
    }

    /// <summary>
    /// Ignores notifications for other inventories, or any notification while none is shown. A
    /// matching one keeps the current Inventory reference and only refreshes slot state without
    /// rebuilding.
    /// </summary>
    private void OnInventoryChanged(GameStateActiveInventoriesArgs args)
    {
        if (Inventory is not null && args.InventoryId == Inventory.Model.Id)
        {
            if (args.Inventory is null)
            {
                WarningHelper.Warning("EquipmentWindow: Unexpected null Inventory");
                OnInventoryError?.Invoke(null, EventArgs.Empty);
            }
            else
            {
                UpdateSlots();
            }
        }
    }
}
