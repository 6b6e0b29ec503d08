/*
 * Provides a two-column button bar for an inventory view, with Loot All in column 0 and Quick
 * Stack in column 1. Both buttons act between the local player's inventories and whatever
 * inventory the InventoryControl currently shows, and they return early when either side is
 * missing. OnInventoryUpdated must be called whenever the shown inventory changes: it disables the
 * panel when nothing is shown and hides Quick Stack for loot-only inventories. The constructor
 * calls it once so the initial state matches.
 */
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Shared.Inventory.Models;
using Shared.Text;

namespace Calratec.CandideUI.Components;

public class InventoryQuickActionsPanel : CandideGrid
{
    // source inventories
    private readonly InventoryControl _inventoryControl;
    private readonly CandideLabelButton _quickStackButton;

    public InventoryQuickActionsPanel(InventoryControl inventoryControl)
    {
        _inventoryControl = inventoryControl;

        const int buttonWidth = 65;

        // The button starts hidden and OnInventoryUpdated decides its visibility; GridColumn 1
        // puts it to the right of Loot All, which stays in the default column.
        _quickStackButton = new CandideLabelButton(buttonWidth)
        {
            StringId = (StringId)"Ui_QuickStack",
            OnClickAction = QuickActionQuickStack,
            Margin = new CandideThickness(2, 4, 0, 0),
            GridColumn = 1,
            Visible = false,
            OnClickedSoundEvent = "event:/interface/navigate"
        };
        AddChild(new CandideLabelButton(buttonWidth)    // Loot All:
            {
                StringId = (StringId)"Ui_LootAll",
                OnClickAction = QuickActionLootAll,   
                Margin = new CandideThickness(0, 4, 0, 0),
                OnClickedSoundEvent = "event:/interface/navigate"
            }
        );
        AddChild(_quickStackButton);
        
        // set initial visibility
        OnInventoryUpdated();
    }

    // stack from the inventory into the source inventory
    private void QuickActionQuickStack()
    {
        if (!GameState.TryGetLocalPlayerInventory(out var inventory))
        {
            return;
        }

        if (_inventoryControl.Inventory == null)
        {
            return;
        }

        // The player's backpack is passed first and the shown inventory second.
        SimpleInventoryManager.QuickStack(inventory, _inventoryControl.Inventory);
    }

    // All items from the target (other) inventory put into the source (your) inventory
    // IE, taking all items from the merchant or storage inventory and putting it into your personal inventory
    private void QuickActionLootAll()
    {
        if (!GameState.TryGetLocalPlayerInventory(out var inventoryBackpack))
        {
            return;
        }

        // The result is ignored, so LootAll runs even when no equipment inventory was found, using
        // whatever the out variable holds.
        GameState.TryGetLocalPlayerEquipmentInventory(out var inventoryEquipment);
        
        if (_inventoryControl.Inventory == null)
        {
            return;
        }

        // The shown inventory goes first, then the backpack and the equipment inventory, with the
        // EquipmentFirst strategy.
        SimpleInventoryManager.LootAll(_inventoryControl.Inventory, inventoryBackpack, inventoryEquipment, LootAllStrategy.EquipmentFirst);
    }

    public void OnInventoryUpdated()
    {
        if (_inventoryControl.Inventory == null)
        {
            // Disabling the grid covers both buttons at once; in that case Quick Stack's
            // visibility is left unchanged.
            Enabled = false;
            return;
        }

        Enabled = true;
        _quickStackButton.Visible = !_inventoryControl.Inventory.Model.IsLootOnly;
    }
}
