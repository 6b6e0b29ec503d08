/*
 * Tests the client side of inventory sync, using the shared static GameState and
 * SimpleInventoryController. The first test sends a server update through the event bus and checks
 * that the existing item objects are updated in place and that listeners hear of it only once. The
 * second test runs a TestServer and a PlayClient, merges stacks through SimpleInventoryManager,
 * and pumps until the server and client copies of the bag agree. Both tests remove the inventory
 * from GameState.ActiveInventories in finally.
 */
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Models;
using ObteRa;
using ObteRa.EventBus;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Inventories;
using Shared.Data;
using Shared.Models.Items;
using Shared.Models.Player;
using Tests.Calratec.Play;
using Tests.ObteRa;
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
        // ??= creates a local character only when none is set yet.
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
        // Kept in a variable so that the same delegate instance can be unsubscribed in finally.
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
            // Single: two slot updates and one money update must raise InventoriesChanged only
            // once.
            Assert.Same(inventory, told.Single().Inventory);
        }
        finally
        {
            SimpleInventoryController.InventoriesChanged -= listener;
            GameState.ActiveInventories.Remove(model.Id);
        }
    }

    [Fact]
    public void AStackDroppedOnAStackOfItsItemMergesWholeWhereItFitsAndElseFillsItLeavingTheRestOnBothSides()
    {
        ItemInstanceModel Sticks(int count) => new("material:wood_stick") { Id = Guid.NewGuid(), StackCount = count };
        int max = ItemDataBase.DataMap["material:wood_stick"].MaxStackSize;
        using var server = new TestServer();
        // Ann starts with stacks of 1, 9 and max - 2 sticks.
        using var ann = new PlayClient(server, "Ann", Sticks(1), Sticks(9), Sticks(max - 2));
        Guid bagId = ann.Character.CharacterInventoryModel.InventoryId;
        // Registers the bag on the client when the server answers, so that the moves below act on
        // a known inventory.
        PlayerCharactersService.GetAndListenCharacterInventory(new GetCharacterInventoryMessage { PlayerCharacterId = ann.Character.EntityId },
            response => SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(response.InventoryModel));
        PlayClient.Pump(() => GameState.ActiveInventories.ContainsKey(bagId));
        try
        {
            // 1 on 9 goes whole; the 10 then on a stack with room for 2 fill it and 8 stay.
            Assert.True(SimpleInventoryManager.ItemSwapAction(bagId, 0, bagId, 1));
            // Worked through: 1 onto 9 gives 10 in slot 1 and leaves slot 0 empty. Then 10 onto
            // max - 2 adds 2 to fill slot 2, and 8 stay in slot 1.
            Assert.True(SimpleInventoryManager.ItemSwapAction(bagId, 1, bagId, 2));
            // The swaps reach the server through messages, so the test pumps until the server
            // holds the full stack.
            PlayClient.Pump(() => ServerGameState.Inventories[bagId].InventorySlots[2].StackCount == max);
            // The server's bag and the client's copy must end up the same.
            foreach (var bag in new[] { ServerGameState.Inventories[bagId], GameState.ActiveInventories[bagId].Model })
            {
                Assert.Null(bag.InventorySlots[0]);
                Assert.Equal([8, max], bag.InventorySlots[1..3].Select(item => item.StackCount));
            }
        }
        finally
        {
            GameState.ActiveInventories.Remove(bagId);
        }
    }
}
