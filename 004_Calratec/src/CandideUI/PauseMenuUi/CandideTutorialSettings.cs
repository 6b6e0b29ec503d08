/*
 * Tutorial options page with a Show Tutorial checkbox and a button that resets the tutorials. Both
 * act on a cloned tutorial settings object. UserSave applies that object, copies it into the
 * caller's instance and writes the instance to file. Undo restores from the caller's instance,
 * re-applies it and rebuilds the controls.
 */
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.Sound;
using Calratec.UserSettings;
using DorleZa.Shared.Graphics;
using Shared.Text;

namespace Calratec.CandideUI.PauseMenuUi
{
    public class CandideTutorialSettings : CandideVerticalStackPanel, ISettingsCategoryUi
    {
        private readonly TutorialUserSettings _originalSettings;
        private readonly TutorialUserSettings _settings;
        private readonly CandideVerticalStackPanel _settingsPanel;

        public CandideTutorialSettings(TutorialUserSettings settings)
        {
            _originalSettings = settings;
            _settings = settings.Clone();
            DefaultColumnProportion = Proportion.Fill;
            _settingsPanel = new CandideVerticalStackPanel
            {
                DefaultColumnProportion = Proportion.Fill,
                ControllerUseDefaultNavigation = true,
            };

            BuildUi();

            AddChild(_settingsPanel);
        }

        private void BuildUi()
        {
            _settingsPanel.ClearChildren();

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.ShowTutorial,
                StringDefinitions.GetString("Settings_Tutorial_ShowTutorial"),
                null,
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.ShowTutorial = b;
                }));

            // The button calls ResetTutorials on the working object, not on the saved instance.
            // Whether that reset reaches the file therefore depends on a later UserSave. The
            // button plays its own click sound instead of the navigate sound.
            _settingsPanel.AddChild(new CandideIconLabelButton("refresh", IconFlag.None, 100)
            {
                Text = StringDefinitions.GetString("Settings_Tutorial_ResetTutorial"),
                OnClickAction = _settings.ResetTutorials,
                OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click"
            });
        }

        public bool HasChanges()
        {
            return _settings.HasChanges;
        }

        public void Undo()
        {
            // Returns early when nothing changed. Otherwise it reloads, clears the flag, applies
            // the values and rebuilds so the checkbox shows the restored value.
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
            // Same order as the other pages: apply the values, copy them into the original, write
            // the file, then clear the flag.
            _settings.ApplySettings();
            _originalSettings.Load(_settings);
            UserSettingsCategory<TutorialUserSettings>.SaveToFile(_originalSettings);
            _settings.HasChanges = false;
        }
    }
}
