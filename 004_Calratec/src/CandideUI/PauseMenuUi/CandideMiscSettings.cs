/*
 * Builds the miscellaneous options page, a scrollable column of checkboxes grouped into three
 * blocks. First come the general options, then developer-only options, then a labelled block for
 * unlocking the chat and health bar windows. The developer block is included only when BuildUi
 * runs in a debug build or while F4 is held. Edits go to a cloned settings object and take effect
 * only through UserSave, which applies them, copies them into the caller's instance and writes
 * that to file. Undo restores from the caller's instance, re-applies it and rebuilds the rows.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.Input;
using Calratec.Sound;
using Calratec.UserSettings;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework.Input;
using Shared.Text;
using static Calratec.UserSettings.MiscUserSettings;

namespace Calratec.CandideUI.PauseMenuUi
{
    public class CandideMiscSettings : CandideVerticalStackPanel, ISettingsCategoryUi
    {
        /// <summary>
        /// Caller's instance: it is the source for Undo and the target of UserSave's Load and file
        /// write.
        /// </summary>
        private readonly MiscUserSettings _originalSettings;
        /// <summary>
        /// Working object from Clone. All checkbox callbacks write here.
        /// </summary>
        private readonly MiscUserSettings _settings;
        /// <summary>
        /// Inner column inside the scroll viewer, cleared and refilled by every BuildUi call.
        /// </summary>
        private readonly CandideVerticalStackPanel _settingsPanel;

        public CandideMiscSettings(MiscUserSettings settings)
        {
            _originalSettings = settings;
            _settings = settings.Clone();
            DefaultColumnProportion = Proportion.Fill;

            var scrollViewer = new CandideVerticalScrollViewer { HorizontalAlignment = HorizontalAlignment.Stretch };
            _settingsPanel = new CandideVerticalStackPanel
            {
                DefaultColumnProportion = Proportion.Fill,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(24, 0, 24, 0),
                ControllerUseDefaultNavigation = true,
            };
            scrollViewer.SetChild(_settingsPanel);

            BuildUi();

            AddChild(scrollViewer);
        }

        private void BuildUi()
        {
            _settingsPanel.ClearChildren();

            // Evaluated on each BuildUi call, not once. If F4 was held when the page was built but
            // not when Undo rebuilds it later, the developer rows disappear, and in a debug build
            // they always appear.
            bool showDeveloperSettings = Globals.Debug || InputManager.Down(Keys.F4);

            // Rows passing null as the description have only a title. Each callback plays the
            // navigate sound and then stores the value on the working object.
            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.ShowPlayerNames,
                StringDefinitions.GetString("Settings_Misc_ShowPlayerNames"),
                null,
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.ShowPlayerNames = b;
                }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.DisableHud,
                StringDefinitions.GetString("Settings_Misc_DisableHud"),
                null,
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.DisableHud = b;
                }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.DisableHighlights,
                StringDefinitions.GetString("Settings_Misc_DisableHighlights"),
                StringDefinitions.GetString("Settings_Misc_DisableHighlights_Description"),
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.DisableHighlights = b;
                }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.HardwareCursor,
                StringDefinitions.GetString("Settings_Misc_HardwareCursor"),
                null,
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.HardwareCursor = b;
                }));

            // These five rows exist only when showDeveloperSettings is true. Their values still
            // live in _settings and are applied and saved along with the rest, even while the rows
            // are hidden.
            if (showDeveloperSettings)
            {
                _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                    _settings.HideMouse,
                    StringDefinitions.GetString("Settings_Misc_HideMouse"),
                    null,
                    (b) =>
                    {
                        SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                        _settings.HideMouse = b;
                    }));

                _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                    _settings.EnableDeveloperConsole,
                    StringDefinitions.GetString("Settings_Misc_EnableDeveloperConsole"),
                    null,
                    (b) =>
                    {
                        SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                        _settings.EnableDeveloperConsole = b;
                    }));

                _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                    _settings.RecordingMode,
                    StringDefinitions.GetString("Settings_Misc_EnableRecordingMode"),
                    StringDefinitions.GetString("Settings_Misc_EnableRecordingMode_Description"),
                    (b) =>
                    {
                        SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                        _settings.RecordingMode = b;
                    }));

                _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                    _settings.VisualDeveloperWarnings,
                    StringDefinitions.GetString("Settings_Misc_VisualWarnings"),
                    null,
                    (b) =>
                    {
                        SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                        _settings.VisualDeveloperWarnings = b;
                    }));

                _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                    _settings.AutoSave,
                    StringDefinitions.GetString("Settings_Misc_AutoSave"),
                    null,
                    (b) =>
                    {
                        SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                        _settings.AutoSave = b;
                    }));
            }

            // Separator
            _settingsPanel.AddChild(new CandideHorizontalSeparator
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new CandideThickness(0, 6),
            });

            // The label takes a StringId rather than text resolved with GetString, unlike the row
            // titles.
            _settingsPanel.AddChild(new CandideTextLabel
            {
                StringId = "Settings_Misc_OtherUiSettings",
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextAlign = TextHorizontalAlignment.Center,
                Margin = new CandideThickness(0, 0, 0, 6),
            });

            // The two unlock rows come after the separator and label, and they are always shown
            // whatever the developer flag is.
            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.UnlockChatWindow,
                StringDefinitions.GetString("Settings_Misc_UnlockChat"),
                StringDefinitions.GetString("Settings_Misc_UnlockChat_Description"),
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.UnlockChatWindow = b;
                }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.UnlockHealthBarWindow,
                StringDefinitions.GetString("Settings_Misc_UnlockHealthBar"),
                StringDefinitions.GetString("Settings_Misc_UnlockHealthBar_Description"),
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.UnlockHealthBarWindow = b;
                }));
        }

        public bool HasChanges()
        {
            return _settings.HasChanges;
        }

        /// <summary>
        /// Returns early when nothing changed. Otherwise it reloads from the saved instance, clears
        /// the flag, applies the values and rebuilds, which also re-evaluates whether the developer
        /// rows are shown.
        /// </summary>
        public void Undo()
        {
            if (!_settings.HasChanges)
            {
                return;
            }

            _settings.Load(_originalSettings);
            _settings.HasChanges = false;
            _settings.ApplySettings();

            BuildUi();
        }

        public void UserSave()
        {
            // Apply, copy into the original, then write the original to file. The Load must come
            // before SaveToFile, or the file would get the old values.
            _settings.ApplySettings();
            _originalSettings.Load(_settings);
            UserSettingsCategory<MiscUserSettings>.SaveToFile(_originalSettings);
            _settings.HasChanges = false;
        }
    }
}
