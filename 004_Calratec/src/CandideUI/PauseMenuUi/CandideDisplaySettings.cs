/*
 * Edits display mode, window resolution and three scales on a clone of the display settings,
 * keeping the passed object as the original. BuildUi rebuilds every control from the clone, so
 * Undo and an accepted or cancelled preview only need to reload the clone and call it again. Each
 * scale has a spinner paired with an "automatic" checkbox: a null value means automatic and
 * disables the spinner. UserSave applies the clone at once and, if the desktop resolution changes
 * during that call, opens a timed modal. Accepting the modal writes the settings to file, and
 * cancelling it or letting it run out restores the original.
 */
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Exceptions;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.PauseMenuUi;
using Calratec.CandideUI.Windows;
using Calratec.Input;
using Calratec.UI;
using Calratec.UserSettings;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Shared.Text;
using Color = Microsoft.Xna.Framework.Color;
using Calratec.CalratecUI;

namespace Calratec.CandideUI.PauseMenuUi;

public class CandideDisplaySettings : CandideVerticalStackPanel, ISettingsCategoryUi
{
	/// <summary>
	/// Saved settings; the accept callback copies into it and writes it, and Undo and cancel reload
	/// from it.
	/// </summary>
	private readonly DisplayUserSettings _originalSettings;
	private readonly DisplayUserSettings _settings;
	private readonly CandideVerticalStackPanel _settingsPanel;
	/// <summary>
	/// Limits the preview modal to one per UserSave call.
	/// </summary>
	private bool _modalHasFired;

	public CandideDisplaySettings(DisplayUserSettings settings)
	{
		_originalSettings = settings;
		_settings = settings.Clone();
		
		DefaultColumnProportion = Proportion.Fill;
		_settingsPanel = new CandideVerticalStackPanel()
		{
			DefaultColumnProportion = Proportion.Fill, ControllerUseDefaultNavigation = true
		};
		BuildUi();
		
		
		AddChild(_settingsPanel);
	}

	private void BuildUi()
	{
		_settingsPanel.ClearChildren();
		// Built before the display mode spinner so that spinner's callback can toggle its
		// visibility, but added after it. Entries are named from the point, e.g. "1920 x 1080".
		var resolutionSetting = CandideUiSettingsHelper.CreateEnumSpinnerSetting(_settings.GameResolution,
			StringDefinitions.GetString("Settings_Display_WindowSize"),
			DisplayUserSettings.AvailableResolutions.Select(res =>
				new ValueSpinnerValue<Point>
				{
					Value = res.Resolution, GetTooltipContent = null, Name = $"{res.Resolution.X} x {res.Resolution.Y}"
				}).ToArray(),
			(Point resolution) => { _settings.GameResolution = resolution; });

		resolutionSetting.Visible = _settings.DisplayMode == CandideDisplayMode.Windowed;
		var displayModes = new ValueSpinnerValue<CandideDisplayMode>[]
		{
			new()
			{
				Value = CandideDisplayMode.Windowed, Name = StringDefinitions.GetString("Settings_Display_Windowed")
			},
			new()
			{
				Value = CandideDisplayMode.WindowedFullscreen,
				Name = StringDefinitions.GetString("Settings_Display_WindowedFullscreen")
			},
			new()
			{
				Value = CandideDisplayMode.Fullscreen, Name = StringDefinitions.GetString("Settings_Display_Fullscreen")
			},
		};
		
		_settingsPanel.AddChild(CandideUiSettingsHelper.CreateEnumSpinnerSetting(_settings.DisplayMode,
			StringDefinitions.GetString("Settings_Display_DisplayMode"),
			displayModes, (CandideDisplayMode mode) =>
			{
				_settings.DisplayMode = mode;
				resolutionSetting.Visible = _settings.DisplayMode == CandideDisplayMode.Windowed;
			}));
		
		_settingsPanel.AddChild(resolutionSetting);
		
		
		// A null UiScale means automatic; the spinner then shows the UI system scale times two.
		// The callback stores only while a manual value exists, so spinner changes made in
		// automatic mode are not kept.
		var uiScaleSpinner = CandideUiSettingsHelper.CreateIntSpinnerSetting(_settings.UiScale ?? CandideUiSystem.Scale * 2, 1, _settings.GetMaxUiScale(),
			StringDefinitions.GetString("Settings_Display_UiScale"), null, scale =>
			{
				if (_settings.UiScale != null)
				{
					_settings.UiScale = scale;
				}
			});
		uiScaleSpinner.Margin = new CandideThickness(0, 0, 0, 12);
		uiScaleSpinner.Enabled = _settings.UiScale != null;
		_settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(_settings.UiScale == null,
			StringDefinitions.GetString("Settings_Display_AutomaticUiScale"), 
			StringDefinitions.GetString("Settings_Display_AutomaticUiScale_Description"), 
			autoScale =>
			{
				Calratec.Sound.SoundPlayer.PlayEventOneShot("event:/interface/navigate",
					1f,
					1f);
				// Turning automatic on clears the stored value and resets the spinner. Turning it
				// off seeds the stored value with the current system scale times two.
				if (autoScale)
				{
					_settings.UiScale = null;
					uiScaleSpinner.Enabled = false;
					uiScaleSpinner.IntSpinner.Value = CandideUiSystem.Scale * 2;
				} else
				{
					_settings.UiScale = CandideUiSystem.Scale * 2;
					uiScaleSpinner.Enabled = true;
					uiScaleSpinner.IntSpinner.Value = _settings.UiScale.Value;
				}
			}));
		_settingsPanel.AddChild(uiScaleSpinner);
		
		// The spinner counts in halves: the stored camera scale is the spinner value divided by 2,
		// e.g. 5 becomes 2.5f. With no stored value the default truncates first, so a global scale
		// of 2.5 shows as 4. The spinner runs from twice the minimum up to 16.
		var gameScaleSpinner = CandideUiSettingsHelper.CreateIntSpinnerSetting((int)(_settings.CameraScale * 2 ?? ((int)Globals.CameraScale * 2)),
			_settings.GetMinCameraScale() * 2, 16, 
			StringDefinitions.GetString("Settings_Display_CameraScale"), null, scale =>
			{
				if (_settings.CameraScale != null)
				{
				_settings.CameraScale = scale / 2f;
			}});
		gameScaleSpinner.Margin = new CandideThickness(0, 0, 0, 12);
		gameScaleSpinner.Enabled = _settings.CameraScale != null;
		_settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(_settings.CameraScale == null,
			StringDefinitions.GetString("Settings_Display_AutomaticCameraScale"), 
			StringDefinitions.GetString("Settings_Display_AutomaticCameraScale_Description"), 
			autoScale =>
			{
				Calratec.Sound.SoundPlayer.PlayEventOneShot("event:/interface/navigate",
					1f,
					1f);
				if (autoScale)
				{
					_settings.CameraScale = null;
					gameScaleSpinner.Enabled = false;
					// Automatic mode shows the truncated global scale times two. Manual mode
					// stores the exact global scale, so 2.5 shows as 5.
					gameScaleSpinner.IntSpinner.Value = (int)Globals.CameraScale * 2;
				} else
				{
					_settings.CameraScale = Globals.CameraScale;
					gameScaleSpinner.Enabled = true;
					gameScaleSpinner.IntSpinner.Value = (int)(_settings.CameraScale.Value * 2);
				}
			}));
		_settingsPanel.AddChild(gameScaleSpinner);
		
		// Cursor scale is stored as the spinner value itself, from 1 to 20, and defaults to the
		// mouse scale times two.
		var cursorScaleSpinner = CandideUiSettingsHelper.CreateIntSpinnerSetting(_settings.CursorScale ?? (int)(Globals.MouseScale * 2),
			1, 20,
			StringDefinitions.GetString("Settings_Display_CursorScale"), null, scale =>
			{
				if (_settings.CursorScale != null)
				{
				_settings.CursorScale = scale;
			}});
		cursorScaleSpinner.Margin = new CandideThickness(0, 0, 0, 12);
		cursorScaleSpinner.Enabled = _settings.CursorScale != null;
		_settingsPanel.AddChild(CandideUiSettingsHelper.CreateCheckboxSetting(_settings.CursorScale == null,
			StringDefinitions.GetString("Settings_Display_AutomaticCursorScale"), 
			StringDefinitions.GetString("Settings_Display_AutomaticCursorScale_Description"), 
			autoScale =>
			{
				Calratec.Sound.SoundPlayer.PlayEventOneShot("event:/interface/navigate",
					1f,
					1f);
				if (autoScale)
				{
					_settings.CursorScale = null;
					cursorScaleSpinner.Enabled = false;
					cursorScaleSpinner.IntSpinner.Value = (int)(Globals.MouseScale * 2);
				} else
				{
					_settings.CursorScale = (int)(Globals.MouseScale * 2);
					cursorScaleSpinner.Enabled = true;
					cursorScaleSpinner.IntSpinner.Value = _settings.CursorScale.Value;
				}
			}));
		_settingsPanel.AddChild(cursorScaleSpinner);
	}
	
	public bool HasChanges()
	{
		return _settings.HasChanges;
	}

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
		// The preview confirmation needs a desktop, so saving without one throws.
		if (Desktop == null)
		{
			throw new CalratecUiException("Don't know what to do if we don't have a Desktop to display the modal on");
		}
		_modalHasFired = false;

		// This static flag stays true only while ApplySettings runs.
		SettingsMainPanel.IgnoreAutoResetOnClose = true;

		var desktop = Desktop;
		// The handler is attached only for the ApplySettings call, so only a resolution change
		// raised during that call opens the modal. With no such change, the settings stay applied
		// but are neither written to file nor marked as saved.
		desktop.ResolutionChanged += ShowPreviewResultModal;
			
		
		_settings.ApplySettings();

		desktop.ResolutionChanged -= ShowPreviewResultModal;
		
		SettingsMainPanel.IgnoreAutoResetOnClose = false;
		return;

		void ShowPreviewResultModal(object? sender, CandideDesktop desktop)
		{
			// Several ResolutionChanged events during one apply still open just one modal.
			if (_modalHasFired)
			{
				return;
			}
			_modalHasFired = true;
			// The accept callback copies the clone into the original, saves it and reloads the
			// clone, so both match when the rebuilt controls read them. The modal is timed with
			// 10f.
			CandideModalWindow.ShowTimedOkayCancelModal(desktop, StringDefinitions.GetString("Settings_QuestionAccept"),
				() =>
				{
					_originalSettings.Load(_settings);
					DisplayUserSettings.SaveToFile(_originalSettings);
					_settings.Load(_originalSettings);
					_settings.HasChanges = false;
					BuildUi();
				},
				() =>
				{
					// When the cancel path runs while LeftAlt is held and Enter was pressed, it
					// returns early and leaves the new settings applied.
					if (InputManager.Down(Keys.LeftAlt) && InputManager.Pressed(Keys.Enter))
					{
						return;
					}

					// Reverting reapplies the original settings so the screen returns to its
					// previous mode.
					_settings.Load(_originalSettings);
					_settings.ApplySettings();
					_settings.HasChanges = false;

					// The settings are reopened on the desktop only when the seventh ancestor of
					// this panel is not a PauseMenuWindow.
					if (Parent?.Parent?.Parent?.Parent?.Parent?.Parent?.Parent is not PauseMenuWindow)
					{
						PauseUi.ReopenDisplaySettings(desktop);
					}
					BuildUi();
				}, 10f);
		}
	}
}
