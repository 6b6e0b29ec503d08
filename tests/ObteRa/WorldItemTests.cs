using Microsoft.Xna.Framework;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.WorldItems;
using ObteRa.ServerServices;
using Shared.Models.Items;
using Shared.Models.Player;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class WorldItemTests
{
    [Fact]
    public void ADroppedItemLiesInTheWorldAndItsDropperPicksItUpOnlyAfterItsWait()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        var wheat = new ItemInstanceModel("material:wheat") { Id = Guid.NewGuid(), StackCount = 3 };
        var character = TestClient.NewCharacter("Ann");
        var inventory = new ItemInstanceModel[36];
        inventory[0] = wheat;
        Assert.IsType<LoginResponseMessage>(client.Get("user-login", new LoginModelMessage
        {
            Name = "Ann",
            CharacterInfo = new PlayerLoginModel { Character = character, Inventory = inventory },
        }));

        client.Send("inventory-drop-item", new DropItemMessage { InventoryId = character.CharacterInventoryModel.InventoryId, ItemInstanceId = wheat.Id });
        WorldItemModel dropped = client.WaitForMessage<SpawnWorldItemMessage>("spawn-world-item").WorldItemModel;
        Assert.Equal((wheat.Id, 3), (dropped.ItemInstanceId, dropped.StackCount));
        Assert.Null(client.WaitForMessage<InventoryListenerUpdate>("inventory-inventory-listener-update").Updates.Single().ItemInstance);
        var started = DateTime.Now;
        // It comes to rest some 50 px ahead of its dropper, who walks onto it.
        Vector3 resting = client.WaitForMessage<MoveWorldItemsMessage>("move-world-items").WorldItemModels.Single(moved => moved.worldItemId == dropped.Id).targetPosition;
        client.Send("player-update", new PlayerUpdateMessage { Position = resting, Health = 100 });

        LootWorldItemMessage looted = client.WaitForMessage<LootWorldItemMessage>("loot-world-item");
        Assert.True(DateTime.Now - started > TimeSpan.FromSeconds(1.5));
        Assert.Equal((dropped.Id, character.EntityId, 0), (looted.WorldItemId, looted.LootingEntityId, looted.StackCountRemaining));
        Assert.Equal(3, global::ObteRa.ServerGameState.Inventories[character.CharacterInventoryModel.InventoryId].GetItemCount("material:wheat"));
    }
}
