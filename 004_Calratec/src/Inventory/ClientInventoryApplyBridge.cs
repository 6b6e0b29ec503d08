/*
 * Client side of the inventory apply bridge: shared inventory code calls it to look up
 * inventories, create item instances and report problems. Lookups resolve only against the active
 * inventories in GameState, and new items are built locally with success reported every time. The
 * logging and deletion hooks have empty bodies. A sanity error stops listening to the affected
 * inventory if it is still active and reports the message to analytics.
 */
using System;
using Shared.Analytics;
using System.Diagnostics.CodeAnalysis;
using Calratec.GameModels;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Inventories;
using Shared.Models.Items;
using Shared.Inventory;
using Shared.Inventory.InventoryApplyBridge;

namespace Calratec.Inventory
{
    public class ClientInventoryApplyBridge : IInventoryApplyBridge
    {
        public static readonly ClientInventoryApplyBridge Instance = new();
        /// <summary>
        /// The private constructor leaves Instance as the only object.
        /// </summary>
        private ClientInventoryApplyBridge()
        {
        }

        public bool TryGetInventory(Guid id, [MaybeNullWhen(false)] out SharedInventoryModel inventory)
        {
            // Returns the shared model of an active inventory; an unknown id gives false and a
            // null inventory.
            if (GameState.TryGetActiveInventory(id, out var result))
            {
                inventory = result.Model;
                return true;
            }

            inventory = null;
            return false;
        }

        public void CriticalError(string msg)
        {
        }

        /// <summary>
        /// These hooks have empty bodies, so calls to them have no effect on the client.
        /// </summary>
        public void DeleteItemInstance(SharedInventoryModel inventory, int slotIndex)
        {
        }

        public void LogSlotChanged(SharedInventoryModel inventory, int slotIndex)
        {
        }

        public void LogMoneyChanged(SharedInventoryModel inventory)
        {
        }

        /// <summary>
        /// Builds the instance with the given item id and stack count without validating either,
        /// and always reports success.
        /// </summary>
        public bool TryCreateNewItemInstance(string itemId, int stack, [MaybeNullWhen(false)] out ItemInstanceModel itemInstanceModel)
        {
            itemInstanceModel = new ItemInstanceModel(itemId);
            itemInstanceModel.StackCount = stack;
            return true;
        }

        public void DeleteErrorItemInstance(ItemInstanceModel itemInstanceModel)
        {
            // nothing to do here
        }

        public void SanityError(string msg, ItemInstanceModel item, SharedInventoryModel ownerInventory)
        {
            // stop listening to this inventory to avoid further errors.
            if (GameState.ActiveInventories.ContainsKey(ownerInventory.Id))
            {
                SimpleInventoryService.SendStopListeningOnSimpleInventory(
                    new StopListeningOnSimpleInventoryMessage(){
                        InventoryId = ownerInventory.Id
                    });
            }
            // The error is tracked whether or not the inventory was still active.
            AnalyticsManager.TrackError("Sanity error in ClientInventoryApplyBridge: " + msg);
        }
    }
}
