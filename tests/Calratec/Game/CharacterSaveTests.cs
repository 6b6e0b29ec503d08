using Calratec;
using Shared.Models.Player;

namespace Tests.Calratec.Game;

public class CharacterSaveTests
{
    [Fact]
    public async Task ACharacterWhoseSaveCannotBeReadLoadsFromTheSaveBeforeIt()
    {
        string name = "test-" + Guid.NewGuid().ToString("N");
        var paths = CharacterSaveManager.GetCharacterSavePath(name);
        try
        {
            await CharacterSaveManager.SaveCharacterData(new PlayerCharacterSaveModel { SaveFileName = name, CharacterModel = new PlayerCharacterModel(), Money = 5 });
            await CharacterSaveManager.SaveCharacterData(new PlayerCharacterSaveModel { SaveFileName = name, CharacterModel = new PlayerCharacterModel(), Money = 7 });
            Assert.Equal(7, CharacterSaveManager.TryLoadCharacter(name)!.Money);

            File.WriteAllBytes(paths.SaveFilePath, [1, 2, 3]);
            var loaded = CharacterSaveManager.TryLoadCharacter(name)!;

            Assert.Equal(5, loaded.Money);
            Assert.True(loaded.LoadedFromBackup);
            Assert.Equal(name, loaded.SaveFileName);
        }
        finally
        {
            File.Delete(paths.SaveFilePath);
            File.Delete(paths.BackupFilePath);
        }
    }
}
