/*
 * Round-trips server state through GameSaveManager's folder saves. One test fills ServerGameState
 * by hand, writes a new game to a temporary folder, clears the state and loads it back. The other
 * test queues a save on a paused TestServer and polls for the file. Each folder is named with a
 * fresh Guid and deleted in finally, so that runs never share or leave behind files.
 */
using Tests.Shared;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Entities;
using ObteRa.Models.Worlds;
using ObteRa.Saving;
using ObteRa.Server;
using Shared.Entity;
using Shared.Models.Items;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class GameSaveManagerTests
{
    [Fact]
    public void ANewWorldSavedToItsFolderLoadsBackIntoTheGameState()
    {
        string folder = Path.Combine(Path.GetTempPath(), "obtera-save-" + Guid.NewGuid());
        var worldId = Guid.NewGuid();
        var entityId = Guid.NewGuid();
        // The entity stands in its world as well, as a spawned one does.
        var entity = new ServerEntityModel { Id = entityId, WorldId = worldId, EntityType = EntityType.Player, Position = new Vector3(1, 2, 3) };
        ServerGameState.Worlds = new() { [worldId] = new WorldModel { Id = worldId, Name = "Outside", Type = WorldModel.WorldType.Outside, Entities = { [entityId] = entity } } };
        ServerGameState.Entities = new() { [entityId] = entity };
        ServerGameState.Difficulties = new float[,] { { 1, 2 }, { 3, 4 } };
        // An item in a chest stands in the index of items as well.
        var item = new ItemInstanceModel("placeable:campfire") { Id = Guid.NewGuid() };
        // The inventory under Guid.Empty and the item index hold the same instance; the load must
        // restore that sharing, not leave two copies.
        ServerGameState.Inventories = new() { [Guid.Empty] = new SharedInventoryModel { Id = Guid.Empty, InventorySlots = [item], SlotsFilter = [], InventoryType = InventoryType.TreasureLootOnly, Money = null, Temporary = false, OwnerEntityId = null } };
        ServerGameState.ItemInstances = new() { [item.Id] = item };
        var description = new GameDescription { Name = "Saved", GameId = Guid.NewGuid(), Size = GameDescription.WorldSize.Tiny };

        try
        {
            // SaveGameState(false) takes the state just set up; the callback fails the test if it
            // is ever called.
            GameSaveManager.SaveNewGameToDirectory(folder, description, GameSaveManager.SaveGameState(false), () => Assert.Fail("not saved"));
            // The state is cleared before loading, so the assertions below can pass only on what
            // the load restored.
            ServerGameState.Worlds = new();
            ServerGameState.Entities = new();
            ServerGameState.Difficulties = new float[1, 1];

            GameDescription? loaded = GameSaveManager.LoadGameDescriptionFromDirectory(folder);
            Assert.NotNull(loaded);
            Assert.Equal("Saved", loaded.Name);
            Assert.False(loaded.LoadedFromBackup);
            // Not played yet: the world list shows it as newly generated.
            Assert.Null(loaded.LastPlayed);
            Assert.True(GameSaveManager.LoadGameFromFile(loaded, Path.Combine(folder, GameSaveManager.GameStateFileName)));

            Assert.Equal("Outside", ServerGameState.Worlds[worldId].Name);
            Assert.Equal(new Vector3(1, 2, 3), ServerGameState.Entities[entityId].Position);
            Assert.Equal(4, ServerGameState.Difficulties[1, 1]);
            Assert.Same(ServerGameState.Inventories[Guid.Empty].InventorySlots[0], ServerGameState.ItemInstances[item.Id]);
            Assert.Equal(1, ServerGameState.ItemInstances[item.Id].StackCount);
            // A missing file makes the load report false instead of throwing.
            Assert.False(GameSaveManager.LoadGameFromFile(loaded, Path.Combine(folder, "missing")));
            // Saved as it is played, it has its last-played date.
            GameSaveManager.SaveWithCallbacks(folder, null).Wait();
            Assert.NotNull(GameSaveManager.LoadGameDescriptionFromDirectory(folder)!.LastPlayed);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void ASaveAskedForWhileTheServerIsPausedIsWrittenWithoutUnpausingIt()
    {
        string folder = Path.Combine(Path.GetTempPath(), "obtera-save-" + Guid.NewGuid());
        using var server = new TestServer();
        BaseServer.Instance.Paused = true;
        try
        {
            // QueueSave returns at once. The file is polled every 20 ms, up to 250 times (about 5
            // s), before the assertion.
            GameSaveManager.QueueSave(folder, true, false);
            for (int i = 0; i < 250 && !File.Exists(Path.Combine(folder, GameSaveManager.GameStateFileName)); i++)
            {
                Thread.Sleep(20);
            }

            Assert.True(File.Exists(Path.Combine(folder, GameSaveManager.GameStateFileName)));
            // The save must have run while paused and must leave the pause set.
            Assert.True(BaseServer.Instance.Paused);
        }
        finally
        {
            // Reset whatever the outcome, so that the shared server instance is not left paused.
            BaseServer.Instance.Paused = false;
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
