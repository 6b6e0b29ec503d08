/*
 * Shows four volume sliders, for the master, music, sound effects and ambience channels, bound to
 * a cloned sound settings object. Slider callbacks only store the float on the clone. UserSave
 * applies the values, copies them into the caller's instance and saves it. Undo restores from that
 * instance, applies it and rebuilds the sliders so they show the restored levels.
 */
using Calratec.CandideUI.Containers;
using Calratec.Sound;
using Calratec.UserSettings;
using Shared.Text;


namespace Calratec.CandideUI.PauseMenuUi
{
    public class CandideSoundSettings : CandideVerticalStackPanel, ISettingsCategoryUi
    {
        private readonly SoundUserSettings _originalSettings;
        private readonly SoundUserSettings _settings;
        private readonly CandideVerticalStackPanel _settingsPanel;

        public CandideSoundSettings(SoundUserSettings settings)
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

            // Each slider is created from the current float value, and its callback writes the new
            // value back to the matching property of the working object, without playing a sound.
            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateVolumeSlider(_settings.MasterVolume,
                    StringDefinitions.GetString("Settings_Sound_MasterChannel"),
                    (f) => { _settings.MasterVolume = f; }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateVolumeSlider(_settings.MusicVolume,
                    StringDefinitions.GetString("Settings_Sound_MusicChannel"),
                    (f) => { _settings.MusicVolume = f; }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateVolumeSlider(_settings.SoundEffectsVolume,
                    StringDefinitions.GetString("Settings_Sound_SoundChannel"),
                    (f) => { _settings.SoundEffectsVolume = f; }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateVolumeSlider(_settings.AmbienceVolume,
                    StringDefinitions.GetString("Settings_Sound_AmbienceChannel"),
                    (f) => { _settings.AmbienceVolume = f; }));
        }

        public bool HasChanges()
        {
            return _settings.HasChanges;
        }

        public void Undo()
        {
            // Only when there are changes does it reload, clear the flag, apply the values and
            // rebuild. The rebuild is needed because the sliders were created from the earlier
            // values.
            if (_settings.HasChanges)
            {
                _settings.Load(_originalSettings);
                _settings.HasChanges = false;
                _settings.ApplySettings();

                BuildUi();
            }
        }

        public void UserSave()
        {
            // Applies first, then copies into _originalSettings before writing, so the file holds
            // the newly applied volumes.
            _settings.ApplySettings();
            _originalSettings.Load(_settings);
            UserSettingsCategory<SoundUserSettings>.SaveToFile(_originalSettings);
            _settings.HasChanges = false;
        }

        /// <summary>
        /// Empty, so nothing is applied or reverted when this is called.
        /// </summary>
        public void OnLeave()
        {
        }
    }
}
