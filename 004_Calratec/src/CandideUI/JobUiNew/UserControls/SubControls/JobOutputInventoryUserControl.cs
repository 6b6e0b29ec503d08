/*
 * Shows a job's finished-orders inventory under a title, as a six-column grid. SetState hides the
 * control when given no state, rebinds the grid when the output inventory id changes, and
 * otherwise only refreshes its slots. A right click moves the clicked stack into the local
 * player's inventory. A special click goes to the shared special-action handler for inventory
 * items.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls;

public class JobOutputInventoryUserControl : CandidePanel
{
    private readonly InventoryControl _inventoryControl;
    
    public JobOutputInventoryUserControl()
    {
        _inventoryControl = new InventoryControl()
        {
            OnMouseRightClickFunc = OnMouseRightClickFunc,
            ColumnCount = 6,
            HorizontalAlignment = HorizontalAlignment.Center,
            OnMouseSpecialClickFunc = args => CandideExtendedInteractionsHandler.InventoryItemSpecialHandler.SpecialAction(args.Slot)
        };
        
        var header = new TranslationCenteredTextLayout(new(165, 27))
        {
            StringId = "Job_FinishedOrders",
            TextStyle = CandideTextStyle.Title,
            TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center
        };

        var mainStackPanel = new CandideVerticalStackPanel();
        mainStackPanel.AddChild(header);
        mainStackPanel.AddChild(_inventoryControl);
        AddChild(mainStackPanel);
    }

    public void SetState(JobInventoryOutputState outputState)
    {
        // The null! only suppresses the nullable warning; this is a plain null check.
        if (outputState == null!)
        {
            Visible = false;
            return;
        }
        
        Visible = true;
        // A missing grid inventory gives a null id here, so after a failed lookup the next call
        // tries to resolve the inventory again instead of only refreshing.
        if (_inventoryControl.Inventory?.Model.Id != outputState.InventoryId)
        {
            // Null is bound when the id is not an active inventory, which leaves the grid empty.
            _inventoryControl.Inventory = GameState.TryGetActiveInventory(outputState.InventoryId, out var inventory) ? inventory : null;
        }
        else
        {
            _inventoryControl.UpdateSlots();
        }
    }

    private bool OnMouseRightClickFunc(InventoryControlOnMouseRightClickArgs args)
    {
        // For an empty slot, this returns false without touching either inventory.
        if (args.ItemInstance == null!)
        {
            return false;
        }
    
        // Without a local player inventory, there is nowhere to move the stack, so it returns
        // false.
        if (!GameState.TryGetLocalPlayerInventory(out var playerInventory))
        {
            return false;
        }
    
        // The whole stack is asked for; what does not fit stays in the output.
        return SimpleInventoryManager.AddItemFromSourceAction(args.Inventory, args.Index, playerInventory);
    }
}
