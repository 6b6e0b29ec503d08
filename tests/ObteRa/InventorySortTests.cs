/*
 * Logs in with a bag holding coal in slot 7 and bone in slot 30. The client-side
 * InventorySortHelper works out the swap actions, which are sent as one delta message. The
 * server's copy must end with the two items packed into slots 0 and 1, in that order.
 */
using Shared;
using Shared.Inventory;
using Shared.Models.Items;
using Shared.Models.Player;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Players;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class InventorySortTests
{
    [Fact]
    public void APlayersBagIsSortedOnTheServerByTheSwapsItsClientWorksOut()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        var character = TestClient.NewCharacter("Ann");
        var inventory = new ItemInstanceModel[SharedGlobals.DefaultInventorySize];
        inventory[7] = new ItemInstanceModel("material:coal") { Id = Guid.NewGuid(), StackCount = 2 };
        inventory[30] = new ItemInstanceModel("material:bone") { Id = Guid.NewGuid(), StackCount = 1 };
        client.Get("user-login", new LoginModelMessage { Name = "Ann", CharacterInfo = new PlayerLoginModel { Character = character, Inventory = inventory } });
        var bag = Assert.IsType<GetCharacterInventoryResponse>(client.Get("player-characters-get-character-inventory", new GetCharacterInventoryMessage { PlayerCharacterId = character.EntityId })).InventoryModel;

        client.Send("inventory-apply-many-delta", new InventoryApplyManyDeltaMessage { Actions = InventorySortHelper.SortInventory(bag)! });
        // The listener update is the server's sign that the delta has been applied.
        client.WaitForMessage<InventoryListenerUpdate>("inventory-inventory-listener-update");

        // global:: is needed because, inside the namespace Tests.ObteRa, the name ObteRa would
        // resolve to Tests.ObteRa.
        var slots = global::ObteRa.ServerGameState.Inventories[character.CharacterInventoryModel.InventoryId].InventorySlots;
        Assert.Equal([inventory[7].Id, inventory[30].Id], slots.Take(2).Select(item => item?.Id));
        Assert.All(slots.Skip(2), Assert.Null);
    }
}
