/*
 * Runs a test server and client that exchange real messages, to check how items dropped into the
 * world behave. Each test logs a character in with a chosen inventory and sends a request. It then
 * waits for the server's replies in order: the spawned world item, its move to a resting spot, and
 * the loot once the character's position is set onto it. The second test saves the game on the
 * server thread and starts a new server from that folder. It then checks that the loaded item is
 * looted at once.
 */
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.WorldItems;
using ObteRa.Saving;
using ObteRa.ServerServices;
using Shared;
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
        // Both are disposed when the test ends; the client is disposed before the server.
        using var server = new TestServer();
        using var client = new TestClient(server);
        var wheat = new ItemInstanceModel("material:wheat") { Id = Guid.NewGuid(), StackCount = 3 };
        var character = TestClient.NewCharacter("Ann");
        var inventory = new ItemInstanceModel[SharedGlobals.DefaultInventorySize];
        inventory[0] = wheat;
        // Login must be answered with a LoginResponseMessage, which means the server now knows the
        // inventory holding the wheat.
        Assert.IsType<LoginResponseMessage>(client.Get("user-login", new LoginModelMessage
        {
            Name = "Ann",
            CharacterInfo = new PlayerLoginModel { Character = character, Inventory = inventory },
        }));

        client.Send("inventory-drop-item", new DropItemMessage { InventoryId = character.CharacterInventoryModel.InventoryId, ItemInstanceId = wheat.Id });
        WorldItemModel dropped = client.WaitForMessage<SpawnWorldItemMessage>("spawn-world-item").WorldItemModel;
        Assert.Equal((wheat.Id, 3), (dropped.ItemInstanceId, dropped.StackCount));
        // The inventory update empties the slot: its single update carries no item.
        Assert.Null(client.WaitForMessage<InventoryListenerUpdate>("inventory-inventory-listener-update").Updates.Single().ItemInstance);
        // Timing starts once the drop has been seen, so the wait before looting can be measured.
        var started = DateTime.Now;
        // It comes to rest some 50 px ahead of its dropper, who walks onto it.
        Vector3 resting = client.WaitForMessage<MoveWorldItemsMessage>("move-world-items").WorldItemModels.Single(moved => moved.worldItemId == dropped.Id).targetPosition;
        // The character is placed on the resting spot, with health 100.
        client.Send("player-update", new PlayerUpdateMessage { Position = resting, Health = 100 });

        LootWorldItemMessage looted = client.WaitForMessage<LootWorldItemMessage>("loot-world-item");
        // The dropper can't pick up its own drop until more than 1.5 s have passed.
        Assert.True(DateTime.Now - started > TimeSpan.FromSeconds(1.5));
        // The whole stack of 3 is looted, so 0 remain in the world.
        Assert.Equal((dropped.Id, character.EntityId, 0), (looted.WorldItemId, looted.LootingEntityId, looted.StackCountRemaining));
        Assert.Equal(3, global::ObteRa.ServerGameState.Inventories[character.CharacterInventoryModel.InventoryId].GetItemCount("material:wheat"));
    }

    [Fact]
    public void ATorchCraftedOntoTheGroundIsPickedUpAtOnceAfterTheGameIsSavedAndLoaded()
    {
        // A unique temp folder, so separate runs don't collide; it is deleted in finally.
        string folder = Path.Combine(Path.GetTempPath(), "obtera-save-" + Guid.NewGuid());
        Vector3 resting;
        using (var server = new TestServer())
        using (var ann = new TestClient(server))
        {
            // The bag is full (two sticks and swords), so the torch is dropped.
            var character = ann.LogIn(Enumerable.Range(0, SharedGlobals.DefaultInventorySize).Select(slot => new ItemInstanceModel(slot == 0 ? "material:wood_stick" : "weapon:flint:sword") { Id = Guid.NewGuid(), StackCount = slot == 0 ? 2 : 1 }).ToArray());
            // The game has run a while when the torch, its crafter's own for a while, falls.
            Thread.Sleep(1000);
            // Direction 0 is where the torch falls, since the full bag has no room for it.
            ann.Send("player-craft-item", new CraftItemMessage { CraftingRecipeId = "torch:0", PlayerCharacterId = character.EntityId, CraftAmount = 1, DropOnGroundDirection = 0 });
            Guid torch = ann.WaitForMessage<SpawnWorldItemMessage>("spawn-world-item").WorldItemModel.Id;
            resting = ann.WaitForMessage<MoveWorldItemsMessage>("move-world-items").WorldItemModels.Single(moved => moved.worldItemId == torch).targetPosition;
            // Saving runs on the server's thread, and the failure callback fails the test if the
            // save doesn't succeed.
            TestServer.OnServer(() => GameSaveManager.SaveNewGameToDirectory(folder, new GameDescription { Name = "Saved", GameId = Guid.NewGuid() },
                GameSaveManager.SaveGameState(false), () => Assert.Fail("not saved")));
        }

        try
        {
            // The new server loads the saved world from that folder.
            using var server = new TestServer(savedWorld: folder);
            using var loaded = new TestClient(server);
            var character = loaded.LogIn();
            var walked = DateTime.Now;
            loaded.Send("player-update", new PlayerUpdateMessage { Position = resting, Health = 100 });

            Assert.Equal(character.EntityId, loaded.WaitForMessage<LootWorldItemMessage>("loot-world-item").LootingEntityId);
            // After loading, the torch no longer waits for its crafter: it is looted within 1.5 s.
            Assert.True(DateTime.Now - walked < TimeSpan.FromSeconds(1.5));
            Assert.Equal(1, global::ObteRa.ServerGameState.Inventories[character.CharacterInventoryModel.InventoryId].GetItemCount("torch:0"));
        }
        finally
        {
            // Recursive, so the saved files are removed together with the folder.
            Directory.Delete(folder, true);
        }
    }
}
