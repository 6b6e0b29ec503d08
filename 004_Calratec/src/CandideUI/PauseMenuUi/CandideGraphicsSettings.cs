/*
 * Presents the graphics options as a fixed-width, scrollable column of checkboxes and value
 * spinners. The options are edited on a clone of the caller's settings. Every control callback
 * writes only to that working object. UserSave applies the working values, copies them into the
 * original object and writes the original to file. Undo reloads the working object from the
 * original, applies it and rebuilds the rows. The rebuild is needed because each control was
 * created from a snapshot of the values. HasChanges simply reports the working object's own flag.
 */
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.Sound;
using Calratec.UserSettings;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared.Text;

namespace Calratec.CandideUI.PauseMenuUi
{
    public class CandideGraphicsSettings : CandideVerticalStackPanel, ISettingsCategoryUi
    {
        /// <summary>
        /// The instance the caller passed in. UserSave loads the edited values into it and saves
        /// it, and Undo reads from it, so between saves it holds the state that Undo returns to.
        /// </summary>
        private readonly GraphicsUserSettings _originalSettings;
        /// <summary>
        /// Working object returned by Clone. Every control callback writes here, and nothing on
        /// this page applies those values until UserSave or Undo calls ApplySettings.
        /// </summary>
        private readonly GraphicsUserSettings _settings;
        /// <summary>
        /// Inner column held by the scroll viewer. BuildUi clears and refills only this panel, so
        /// rebuilding leaves the scroll viewer and this outer panel in place.
        /// </summary>
        private readonly CandideVerticalStackPanel _settingsPanel;

        public CandideGraphicsSettings(GraphicsUserSettings settings)
        {
            Width = 260;
            _originalSettings = settings;
            _settings = settings.Clone();
            DefaultColumnProportion = Proportion.Fill;

            // The scroll viewer and the inner panel both stretch horizontally, and the 24 padding
            // on each side keeps the rows off the edges. Default controller navigation moves
            // through the rows in the order BuildUi adds them.
            var scrollViewer = new CandideVerticalScrollViewer { HorizontalAlignment = HorizontalAlignment.Stretch };
            _settingsPanel = new CandideVerticalStackPanel
            {
                DefaultColumnProportion = Proportion.Fill,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(24, 0, 24, 0),
                ControllerUseDefaultNavigation = true,
            };
            scrollViewer.SetChild(_settingsPanel);

            // Fills the rows from _settings before the scroll viewer is attached to this panel.
            BuildUi();

            AddChild(scrollViewer);
        }

        /// <summary>
        /// Recreates every row from the current _settings values. Each helper receives a bool or
        /// int by value at call time, so an existing row does not follow later changes to
        /// _settings, which is why Undo runs this again.
        /// </summary>
        private void BuildUi()
        {
            // Clearing first lets BuildUi run repeatedly without stacking duplicate rows.
            _settingsPanel.ClearChildren();

            // Checkbox rows play the navigate sound and then store the new state on the working
            // object only.
            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.WaterCaustics,
                StringDefinitions.GetString("Settings_Graphics_WaterCaustics"),
                StringDefinitions.GetString("Settings_Graphics_WaterCaustics_Description"),
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.WaterCaustics = b;
                }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.WaterReflections,
                StringDefinitions.GetString("Settings_Graphics_WaterReflections"),
                StringDefinitions.GetString("Settings_Graphics_WaterReflections_Description"),
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.WaterReflections = b;
                }));

            // Fog is stored as an int: Disabled -1, Low 0, Medium 1, High 2, so choosing Medium
            // stores 1. Spinner callbacks on this page play no sound.
            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateEnumSpinnerSetting(
                _settings.FogIntensity,
                StringDefinitions.GetString("Settings_Graphics_FogIntensity"),
                new List<ValueSpinnerValue<int>>
                {
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Disabled"), Value = -1 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Low"), Value = 0 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Medium"), Value = 1 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_High"), Value = 2 },
                },
                (b) => { _settings.FogIntensity = b; }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateEnumSpinnerSetting(
                _settings.ParticleEffects,
                StringDefinitions.GetString("Settings_Graphics_ParticleEffects"),
                new List<ValueSpinnerValue<int>>
                {
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Low"), Value = 0 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Medium"), Value = 1 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_High"), Value = 2 },
                },
                (b) => { _settings.ParticleEffects = b; }));

            // Only Low (0) and High (2) are offered, so from this page floor noise can only be set
            // to 0 or 2, never 1.
            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateEnumSpinnerSetting(
                _settings.FloorNoise,
                StringDefinitions.GetString("Settings_Graphics_FloorNoise"),
                new List<ValueSpinnerValue<int>>
                {
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Low"), Value = 0 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_High"), Value = 2 },
                },
                (b) => { _settings.FloorNoise = b; }));

            // Same two-step choice as floor noise: this page can only store 0 or 2.
            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateEnumSpinnerSetting(
                _settings.GrassField,
                StringDefinitions.GetString("Settings_Graphics_GrassField"),
                new List<ValueSpinnerValue<int>>
                {
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Low"), Value = 0 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_High"), Value = 2 },
                },
                (b) => { _settings.GrassField = b; }));

            // The spinner stores the shadow map resolution itself, Low 1024 or High 2048, not a
            // quality index.
            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateEnumSpinnerSetting(
                _settings.DirectionalShadowMapResolution,
                StringDefinitions.GetString("Settings_Graphics_ShadowQuality"),
                new List<ValueSpinnerValue<int>>
                {
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Low"),  Value = 1024 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_High"),  Value = 2048 },
                },
                (b) => { _settings.DirectionalShadowMapResolution = b; }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.AmbientOcclusion,
                StringDefinitions.GetString("Settings_Graphics_AmbientOcclusion"),
                StringDefinitions.GetString("Settings_Graphics_AmbientOcclusion_Description"),
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.AmbientOcclusion = b;
                }));

            // Uses the same four-step scale as fog, with -1 for Disabled.
            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateEnumSpinnerSetting(
                _settings.DepthOfField,
                StringDefinitions.GetString("Settings_Graphics_DepthOfField"),
                new List<ValueSpinnerValue<int>>
                {
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Disabled"), Value = -1 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Low"), Value = 0 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Medium"), Value = 1 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_High"), Value = 2 },
                },
                (b) => { _settings.DepthOfField = b; }));

            // Here High is 1, not 2 as on the other spinners, so this setting only takes 0 or 1.
            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateEnumSpinnerSetting(
                _settings.DepthOfFieldStrength,
                StringDefinitions.GetString("Settings_Graphics_DepthOfFieldStrenth"),
                new List<ValueSpinnerValue<int>>
                {
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_Low"), Value = 0 },
                    new() { Name = StringDefinitions.GetString("Settings_Graphics_Value_High"), Value = 1 },
                },
                (b) => { _settings.DepthOfFieldStrength = b; }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.ChromaticAberration,
                StringDefinitions.GetString("Settings_Graphics_ChromaticAberration"),
                StringDefinitions.GetString("Settings_Graphics_ChromaticAberration_Description"),
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.ChromaticAberration = b;
                }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.FilmGrain,
                StringDefinitions.GetString("Settings_Graphics_FilmGrain"),
                StringDefinitions.GetString("Settings_Graphics_FilmGrain_Description"),
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.FilmGrain = b;
                }));

            _settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(
                _settings.LensDistortion,
                StringDefinitions.GetString("Settings_Graphics_LensDistortion"),
                StringDefinitions.GetString("Settings_Graphics_LensDistortion_Description"),
                (b) =>
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                    _settings.LensDistortion = b;
                }));
        }

        /// <summary>
        /// Forwards the working object's flag. This page only ever clears it, so a true value comes
        /// from the settings type itself.
        /// </summary>
        public bool HasChanges()
        {
            return _settings.HasChanges;
        }

        public void Undo()
        {
            // With nothing changed, there is nothing to restore, and the controls are not rebuilt.
            if (!_settings.HasChanges)
            {
                return;
            }
            
            // Copies the saved values back into the working object. The flag is cleared after Load
            // so that the restored state counts as unchanged.
            _settings.Load(_originalSettings);
            _settings.HasChanges = false;
            // Re-applies the restored values so the live state matches what the rebuilt controls
            // will show.
            _settings.ApplySettings();

            // Rebuilds the rows so the controls show the restored values rather than the ones they
            // were created with.
            BuildUi();
        }

        public void UserSave()
        {
            // Applies the edited values first, then copies them into _originalSettings, so the
            // file write and any later Undo both use the new state.
            _settings.ApplySettings();
            _originalSettings.Load(_settings);
            // The original object is the one written, and after the Load it holds the same values
            // as the working object.
            UserSettingsCategory<GraphicsUserSettings>.SaveToFile(_originalSettings);
            // Cleared last, so HasChanges stays true if an earlier step throws.
            _settings.HasChanges = false;
        }
    }
}
