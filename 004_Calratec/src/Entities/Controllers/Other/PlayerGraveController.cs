/*
 * Lets the player examine a grave to open its inventory in the secondary inventory window, and
 * closes that window once the inventory is empty. Emptiness is checked in two ways: the
 * InventoriesChanged event, subscribed in WorldLoad and removed in EntityUnload, reports changes,
 * and Update polls the open window each frame. An inventory_id of Guid.Empty disables every step.
 */
namespace Calratec.Entities.Controllers.Other;
using CandideUI;
using GameModels.Controllers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models.Interaction;

public class PlayerGraveController : AbstractController
{
    private Guid _inventoryId;

    public override void EntityInitialize()
    {
        _inventoryId = Parameters.GetGuid("inventory_id");
    }

    private void SimpleInventoryControllerOnInventoriesChanged(GameStateActiveInventoriesArgs args)
    {
        // Reacts only to changes of this grave's inventory, and only after the window has finished
        // fetching, so a window that is still loading is not closed early.
        if (_inventoryId == default)
        {
            return;
        }

        if (args.InventoryId != _inventoryId)
        {
            return;
        }

        if (PlayerUi.SecondaryInventoryWindow is not null
            && PlayerUi.SecondaryInventoryWindow.Visible
            && PlayerUi.SecondaryInventoryWindow.FetchInventoryDone
            && args.Inventory is not null
            && args.Inventory.Model.IsEmpty())
        {
            PlayerUi.SecondaryInventoryWindow.Close();
        }
    }

    public override void Update(GameTime gameTime)
    {
        if (_inventoryId == default)
        {
            return;
        }

        // Same rule as the event handler, but checked each frame against the window's own
        // inventory id and contents.
        if (PlayerUi.SecondaryInventoryWindow is not null
            && PlayerUi.SecondaryInventoryWindow.Visible
            && PlayerUi.SecondaryInventoryWindow.InventoryId == _inventoryId
            && PlayerUi.SecondaryInventoryWindow.FetchInventoryDone
            && PlayerUi.SecondaryInventoryWindow.Inventory is not null
            && PlayerUi.SecondaryInventoryWindow.Inventory.Model.IsEmpty())
        {
            PlayerUi.SecondaryInventoryWindow.Close();
        }
    }

    public override void EntityUnload()
    {
        SimpleInventoryController.InventoriesChanged -= SimpleInventoryControllerOnInventoriesChanged;
    }

    public override void WorldLoad()
    {
        SimpleInventoryController.InventoriesChanged += SimpleInventoryControllerOnInventoriesChanged;
    }

    public override Interaction GetInteraction(EntityWrapper otherEntity)
    {
        return new Interaction(InteractionType.Examine, Entity);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Re-read on each interaction rather than relying on the value from EntityInitialize.
        _inventoryId =
            Parameters.GetGuid("inventory_id");

        if (_inventoryId == default)
        {
            return;
        }

        PlayerUi.ShowItemStorage(
            _inventoryId,
            Entity, 40);
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        if (_inventoryId != default)
        {
            // Closes the window only if it still shows this grave's inventory, and does so before
            // base removal runs.
            if (PlayerUi.SecondaryInventoryWindow is { IsOpen: true }
                && PlayerUi.SecondaryInventoryWindow.InventoryId == _inventoryId)
            {
                PlayerUi.SecondaryInventoryWindow.Close();
            }
        }

        base.OnRemove(entityRemoveInfo);
    }
}
