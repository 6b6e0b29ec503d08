using Calratec.GameModels.Helpers;
using Calratec.UserSettings;

namespace Tests.Calratec.UI;

public class UserSettingsTests
{
    [Fact]
    public void ASettingAppliedInTheSettingsWindowIsReadBackFromItsFileAtTheNextStart()
    {
        string file = Path.Combine(GamePathHelper.GetFolderPath(GameFolder.Settings), "sound.json");
        byte[]? before = File.Exists(file) ? File.ReadAllBytes(file) : null;
        try
        {
            var applied = new SoundUserSettings { MasterVolume = 0.3f };
            Assert.True(applied.HasChanges);
            SoundUserSettings.SaveToFile(applied);
            Assert.False(applied.HasChanges);

            var read = new SoundUserSettings();
            read.LoadFromFileAndApply();

            Assert.Equal(0.3f, read.MasterVolume);
            Assert.False(read.IsDefault);
        }
        finally
        {
            if (before == null)
            {
                File.Delete(file);
            }
            else
            {
                File.WriteAllBytes(file, before);
            }
        }
    }
}
