/*
 * Checks item moves between a logged-in player and a running test server. LootAll empties a chest
 * into the player's bag, and two items of one kind must survive the trip to the server and back to
 * the client's synced copy. Both tests log in through PlayClient and read ServerGameState's
 * inventories directly.
 */
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using ObteRa;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.ServerControllers;
using Shared.Inventory.Models;
using Shared.Messages;
using Shared.Models.Items;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class LootAllTests
{
    [Fact]
    public void LootAllMovesAChestsItemsIntoThePlayersBag()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        Guid chestId = Guid.NewGuid();
        // A four-slot chest under its own id, holding one stack of two wheat.
        SharedInventoryModel chest = SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage
        {
            NewId = chestId,
            InventorySize = 4,
            Items = [ItemInstanceSController.CreateNewItemInstance("material:wheat", 2, Guid.NewGuid(), chestId)],
        }, false);
        var inventories = ann.Character.CharacterInventoryModel;
        SharedInventoryModel bag = ServerGameState.Inventories[inventories.InventoryId];

        SimpleInventoryManager.LootAll(new SimpleInventory { Model = chest }, new SimpleInventory { Model = bag },
            new SimpleInventory { Model = ServerGameState.Inventories[inventories.EquipmentInventoryId] }, LootAllStrategy.EquipmentFirst);

        // The move does not finish at once, so the test waits until the chest's first slot is
        // empty. The bag must then hold a single wheat stack of both items.
        PlayClient.Pump(() => chest.InventorySlots[0] == null);
        Assert.Equal(2, Assert.Single(bag.InventorySlots, item => item?.Data.Id == "material:wheat")!.StackCount);
    }

    [Fact]
    public void TwoItemsOfAKindReachTheServerAndComeBackToTheClientWhole()
    {
        using var server = new TestServer();
        // Two separate campfire instances, each with its own id, handed to the player at login.
        using var ann = new PlayClient(server, "Ann", new ItemInstanceModel("placeable:campfire") { Id = Guid.NewGuid() }, new ItemInstanceModel("placeable:campfire") { Id = Guid.NewGuid() });
        Guid bagId = ann.Character.CharacterInventoryModel.InventoryId;

        // Asks for the bag and registers the answer as the client's active inventory; the wait
        // below ends when it appears there.
        PlayerCharactersService.GetAndListenCharacterInventory(new GetCharacterInventoryMessage { PlayerCharacterId = ann.Character.EntityId },
            response => SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(response.InventoryModel));

        PlayClient.Pump(() => GameState.ActiveInventories.ContainsKey(bagId));
        // The server's bag and the client's copy must both hold usable campfires in their first
        // two slots.
        foreach (var bag in new[] { ServerGameState.Inventories[bagId], GameState.ActiveInventories[bagId].Model })
        {
            Assert.All(bag.InventorySlots[..2], item => Assert.True(item.DataId == "placeable:campfire" && item.UsableInfo != null && item.CanUseItem()));
        }
        // This is removed so that the shared client state does not carry this bag into other
        // tests.
        GameState.ActiveInventories.Remove(bagId);
    }
}
