using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.Multiplayer.Models;
using ObteRa.EventBus;
using ObteRa.MessageModels.Inventories;
using Shared.Data;
using Shared.Models.Items;
using Shared.Models.Player;
using Tests.Shared;

namespace Tests.Calratec.Game;

[Collection(SharedDataCollection.Name)]
public class InventorySyncTests
{
    [Fact]
    public void TheServersSlotAndMoneyChangesKeepTheSameItemAndTellTheInventoryOnce()
    {
        var bus = new EventBusManager();
        bus.Subscribe(typeof(GameState).Assembly);
        GameState.LocalPlayer.Character ??= new ClientPlayerCharacter { Character = new PlayerCharacterModel() };
        string itemId = ItemDataBase.DataMap.Keys.First();
        var held = new ItemInstanceModel(itemId) { Id = Guid.NewGuid() };
        var model = new SharedInventoryModel
        {
            Id = Guid.NewGuid(), InventorySlots = [held, null!, null!], SlotsFilter = [], InventoryType = default,
            Money = 0, Temporary = false, OwnerEntityId = null,
        };
        var inventory = SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(model);
        var told = new List<GameStateActiveInventoriesArgs>();
        SimpleInventoryController.GameStateActiveInventoriesChanged listener = told.Add;
        SimpleInventoryController.InventoriesChanged += listener;
        try
        {
            var added = new ItemInstanceModel(itemId) { Id = Guid.NewGuid() };
            bus.SendEvent("inventory-update-inventories-item-instances", new UpdateInventoriesItemInstancesMessage
            {
                Updates =
                [
                    new() { InventoryId = model.Id, SlotIndex = 0, ItemInstance = new ItemInstanceModel(itemId) { Id = held.Id, StackCount = 5 } },
                    new() { InventoryId = model.Id, SlotIndex = 1, ItemInstance = added, Highlight = true },
                ],
                MoneyUpdates = [new() { InventoryId = model.Id, Money = 40 }],
            });

            Assert.Same(held, model.InventorySlots[0]);
            Assert.Equal(5, held.StackCount);
            Assert.Same(added, model.InventorySlots[1]);
            Assert.Contains(1, inventory.HighlightedIndices);
            Assert.Equal(40UL, model.Money);
            Assert.Same(inventory, told.Single().Inventory);
        }
        finally
        {
            SimpleInventoryController.InventoriesChanged -= listener;
            GameState.ActiveInventories.Remove(model.Id);
        }
    }
}
