/*
 * Tests loading a character save that cannot be read, saving a character while the client's
 * inventories are empty, and renaming through the event bus. Each test that writes files takes a
 * fresh GUID-based save name so runs never share files, and deletes both the save and the backup
 * in finally. Tests that replace the static ConnectService.State.Character put the earlier value
 * back before returning.
 */
using Calratec;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Services;
using ObteRa.EventBus;
using Shared.Data;
using Shared.Models.Items;
using Shared.Models.Player;
using Tests.Shared;

namespace Tests.Calratec.Game;

// In the shared data collection so that it does not run beside the other tests that fill GameState.
[Collection(SharedDataCollection.Name)]
public class CharacterSaveTests
{
    [Fact]
    public async Task ACharacterWhoseSaveCannotBeReadLoadsFromTheSaveBeforeIt()
    {
        // The "N" format gives 32 hex digits without dashes.
        string name = "test-" + Guid.NewGuid().ToString("N");
        var paths = CharacterSaveManager.GetCharacterSavePath(name);
        try
        {
            await CharacterSaveManager.SaveCharacterData(new PlayerCharacterSaveModel { SaveFileName = name, CharacterModel = new PlayerCharacterModel(), Money = 5 });
            // The second save leaves the first, with money 5, as the backup, and the newest one
            // must read back as 7.
            await CharacterSaveManager.SaveCharacterData(new PlayerCharacterSaveModel { SaveFileName = name, CharacterModel = new PlayerCharacterModel(), Money = 7 });
            Assert.Equal(7, CharacterSaveManager.TryLoadCharacter(name)!.Money);

            // Three arbitrary bytes make the main save unreadable, so the load must fall back to
            // the backup. The backup holds money 5, is flagged LoadedFromBackup, and still carries
            // the requested file name.
            File.WriteAllBytes(paths.SaveFilePath, [1, 2, 3]);
            var loaded = CharacterSaveManager.TryLoadCharacter(name)!;

            Assert.Equal(5, loaded.Money);
            Assert.True(loaded.LoadedFromBackup);
            Assert.Equal(name, loaded.SaveFileName);
        }
        finally
        {
            // File.Delete does not throw when the file is absent, so cleanup also works if a save
            // failed early.
            File.Delete(paths.SaveFilePath);
            File.Delete(paths.BackupFilePath);
        }
    }

    /// <summary>
    /// A character saved after a full game state emptied the client's inventories, before the answer
    /// to its inventory request, keeps the bag and the money it was loaded with.
    /// </summary>
    [Fact]
    public async Task ACharacterSavedBeforeItsBagIsBackKeepsTheBagItHad()
    {
        string name = "test-" + Guid.NewGuid().ToString("N");
        var paths = CharacterSaveManager.GetCharacterSavePath(name);
        // Kept so that finally can restore it, because other tests in the collection read this
        // static state.
        var loadedBefore = ConnectService.State.Character;
        var character = new PlayerCharacterModel { CharacterInventoryModel = new CharacterInventoryModel { InventoryId = Guid.NewGuid() } };
        ConnectService.State.Character = new PlayerCharacterSaveModel
        {
            SaveFileName = name, CharacterModel = character, Money = 5, Inventory = [new ItemInstanceModel(ItemDataBase.DataMap.Keys.First())],
        };
        // With the inventories cleared, the save cannot take the bag from a live inventory. It has
        // to use what State.Character was loaded with: one item and money 5.
        SimpleInventoryController.ClearActiveInventories();
        try
        {
            await CharacterSaveManager.SaveCharacter(character, name, false, 0);

            var saved = CharacterSaveManager.TryLoadCharacter(name)!;
            // Assert.Single fails unless exactly one item was saved, so an emptied bag or a
            // duplicated item both fail.
            Assert.Equal(ItemDataBase.DataMap.Keys.First(), Assert.Single(saved.Inventory).BaseDataId);
            Assert.Equal(5, saved.Money);
        }
        finally
        {
            ConnectService.State.Character = loadedBefore;
            File.Delete(paths.SaveFilePath);
            File.Delete(paths.BackupFilePath);
        }
    }

    /// <summary>
    /// Leaving saves the character only while its name is the one it was loaded with.
    /// </summary>
    [Fact]
    public void AfterTheServerRenamesThePlayerItsLoadedCharacterBearsTheNameTheGameCharacterHas()
    {
        var bus = new EventBusManager();
        // Registers the handlers found in the game assembly, so that SendEvent below reaches them.
        bus.Subscribe(typeof(GameState).Assembly);
        var loadedBefore = ConnectService.State.Character;
        var loaded = ConnectService.State.Character = new PlayerCharacterSaveModel { CharacterModel = new PlayerCharacterModel { Name = "Ann" } };
        // The chained assignment sets LocalPlayerId to 7 and stores the in-game character under
        // key 7. The event's player id must match that key.
        var inGame = GameState.PlayerCharacters[GameState.LocalPlayerId = 7] = new ClientPlayerCharacter { Character = new PlayerCharacterModel { Name = "Ann" } };
        try
        {
            // The payload is a tuple of the player id and the new name. Both the in-game character
            // and the loaded save model must take "Anna".
            bus.SendEvent("player-changed-name", (7, "Anna"));

            Assert.Equal("Anna", inGame.Character.Name);
            Assert.Equal("Anna", loaded.CharacterModel.Name);
        }
        finally
        {
            ConnectService.State.Character = loadedBefore;
            GameState.PlayerCharacters.Remove(7);
        }
    }
}
