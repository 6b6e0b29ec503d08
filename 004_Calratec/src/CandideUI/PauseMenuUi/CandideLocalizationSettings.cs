/*
 * Shows one spinner that picks the interface language from Globals.SupportedLanguageCodes. As on
 * the other settings pages, edits go to a clone and UserSave copies them back and writes them to
 * file. After saving, the settings window is reopened through PauseUi when this panel sits inside
 * a PauseMenuWindow.
 */
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.Sound;
using Calratec.UserSettings;
using Shared.Text;
using Calratec.CalratecUI;

namespace Calratec.CandideUI.PauseMenuUi
{
    public class CandideLocalizationSettings : CandideVerticalStackPanel, ISettingsCategoryUi
    {
        private readonly LocalizationUserSettings _originalSettings;
        private readonly LocalizationUserSettings _settings;
        private readonly CandideVerticalStackPanel _settingsPanel;

        public CandideLocalizationSettings(LocalizationUserSettings settings)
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

            var valueSpinnerValueList = new List<ValueSpinnerValue<string>>();
            // Each entry is deconstructed so that its key becomes the stored LanguageCode and its
            // value becomes the displayed name. The spinner lists the languages in the
            // collection's enumeration order.
            foreach (var (key, value) in Globals.SupportedLanguageCodes)
            {
                valueSpinnerValueList.Add(new ValueSpinnerValue<string>
                {
                    Name = value,
                    Value = key,
                });
            }

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateEnumSpinnerSetting(
                _settings.LanguageCode,
                StringDefinitions.GetString("Settings_Localization_Language"),
                valueSpinnerValueList,
                (languageCode) => { _settings.LanguageCode = languageCode; }));
        }

        public bool HasChanges()
        {
            return _settings.HasChanges;
        }

        /// <summary>
        /// Restores the saved code and rebuilds the spinner without calling ApplySettings. The
        /// restored language is only applied by a later UserSave.
        /// </summary>
        public void Undo()
        {
            if (_settings.HasChanges)
            {
                _settings.Load(_originalSettings);
                _settings.HasChanges = false;

                BuildUi();
            }
        }

        public void UserSave()
        {
            _settings.ApplySettings();
            _originalSettings.Load(_settings);
            UserSettingsCategory<LocalizationUserSettings>.SaveToFile(_originalSettings);
            _settings.HasChanges = false;

            // With no Desktop, the panel is not attached to a UI tree, so the reopen step is
            // skipped. The save itself has already happened.
            var desktop = Desktop;
            if (desktop is null)
            {
                return;
            }

            // Looks exactly seven ancestors up, so the check only matches while the nesting
            // between this panel and the PauseMenuWindow stays at that depth. FromMainMenu falls
            // back to true when PauseUi has no PauseMenuWindow.
            if (Parent?.Parent?.Parent?.Parent?.Parent?.Parent?.Parent is PauseMenuWindow)
            {
                PauseUi.ReopenLocalizationSettings(desktop, PauseUi.PauseMenuWindow?.FromMainMenu ?? true);
                return;
            }
        }
    }
}
