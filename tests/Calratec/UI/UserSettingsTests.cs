using Calratec.CalratecUI;
using Calratec.CandideUI;
using Calratec.GameModels.Helpers;
using Calratec.UserSettings;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Tests.Calratec.UI;

public class UserSettingsTests
{
    [Fact]
    public void ASettingAppliedInTheSettingsWindowIsReadBackFromItsFileAtTheNextStart()
    {
        WithSettingsFile("sound.json", () =>
        {
            var applied = new SoundUserSettings { MasterVolume = 0.3f };
            Assert.True(applied.HasChanges);
            SoundUserSettings.SaveToFile(applied);
            Assert.False(applied.HasChanges);

            var read = new SoundUserSettings();
            read.LoadFromFileAndApply();

            Assert.Equal(0.3f, read.MasterVolume);
            Assert.False(read.IsDefault);
        });
    }

    /// <summary>
    /// The default gamepad binding of furniture hitting mode, an action that may not be left
    /// unbound, is Buttons.None: read back as unbound, the Controls page refused every Apply.
    /// </summary>
    [Fact]
    public void TheControlsReadBackFromTheirFileKeepTheirGamepadBindings()
    {
        WithSettingsFile("controls.json", () =>
        {
            ControlsUserSettings.SaveToFile(new ControlsUserSettings());

            var read = new ControlsUserSettings();
            read.LoadFromFileAndApply();

            Assert.Equal([Buttons.None, null, null], read.KeybindMap[PlayerKeyAction.ToggleFurnitureHittingMode].Buttons);
        });
    }

    [Fact]
    public void AWindowsSavedPositionIsReadBackFromItsFile()
    {
        WithSettingsFile("mouse_ui.json", () =>
        {
            var chat = new MouseUiUserSettings.CalratecWindowSetting("chat", CandideWindowDefaultPositioning.ChatWindow);
            chat.SavedWindowPositionSetting.Position = new Point(430, 240);
            chat.SavedWindowPositionSetting.SavedResolution = new Point(1280, 720);
            chat.SavedWindowPositionSetting.ValueSet = true;
            var saved = new MouseUiUserSettings();
            saved.WindowSettings[chat.Id] = chat;
            MouseUiUserSettings.SaveToFile(saved);

            var read = new MouseUiUserSettings();
            read.LoadFromFileAndApply();

            var setting = read.WindowSettings["chat"];
            Assert.Equal(CandideWindowDefaultPositioning.ChatWindow, setting.DefaultPositioning);
            Assert.Equal(chat.SavedWindowPositionSetting, setting.SavedWindowPositionSetting);
        });
    }

    /// <summary>
    /// The language a first start picks follows the system's: a German system ("de-DE") gets the
    /// supported "de_DE" (English before: the culture's name never matched a key).
    /// </summary>
    [Fact]
    public void AGermanSystemStartsInGermanWhenNoLanguageWasSaved()
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal("de_DE", new LocalizationUserSettings().LanguageCode);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    /// <summary>
    /// Runs body on the user's settings file of that name, then puts back what the file held.
    /// </summary>
    private static void WithSettingsFile(string name, Action body)
    {
        string file = Path.Combine(GamePathHelper.GetFolderPath(GameFolder.Settings), name);
        byte[]? before = File.Exists(file) ? File.ReadAllBytes(file) : null;
        try
        {
            body();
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
