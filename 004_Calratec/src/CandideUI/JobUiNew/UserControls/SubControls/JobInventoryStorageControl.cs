/*
 * Stacks an inventory grid above a quick-actions panel that is built on that same grid. The
 * Inventory setter and UpdateSlots both notify the quick-actions panel after the grid changes, so
 * the panel follows what the grid shows. The two click properties only forward to the grid's own
 * handlers.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels.Models.Items;

namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls;

public class JobInventoryStorageControl : CandideVerticalStackPanel
{
    private readonly InventoryControl _inventoryControl;
    private readonly InventoryQuickActionsPanel _quickActionsPanel;

    public SimpleInventory Inventory
    {
        get => _inventoryControl.Inventory;
        set
        {
            _inventoryControl.Inventory = value;
            // The panel is notified after the assignment, so it sees the new inventory and not the
            // old one.
            _quickActionsPanel.OnInventoryUpdated();
        }
    }

    public JobInventoryStorageControl()
    {
        _inventoryControl = new InventoryControl();
        _quickActionsPanel = new InventoryQuickActionsPanel(_inventoryControl);
        ControllerUseDefaultNavigation = false;
        
        AddChild(_inventoryControl);
        AddChild(_quickActionsPanel);
    }

    public Func<InventoryControlOnMouseRightClickArgs, bool> OnMouseRightClickFunc
    {
        get => _inventoryControl.OnMouseRightClickFunc;
        set => _inventoryControl.OnMouseRightClickFunc = value;
    }

    public Func<InventoryControlOnMouseSpecialClickArgs, bool> OnMouseSpecialClickFunc
    {
        get => _inventoryControl.OnMouseSpecialClickFunc;
        set => _inventoryControl.OnMouseSpecialClickFunc = value;
    }

    public void UpdateSlots()
    {
        _inventoryControl.UpdateSlots();
        // This uses the same order as the setter: slots are refreshed first, then the panel is
        // notified.
        _quickActionsPanel.OnInventoryUpdated();
    }
}
