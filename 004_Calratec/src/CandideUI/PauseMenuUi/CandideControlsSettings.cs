/*
 * Shows an editable list of key and button bindings for every action, switching between a
 * mouse-and-keyboard view and a controller view. All edits go to a clone of the settings passed
 * in, and the original is kept for undo and as the object that is saved. Choosing a view,
 * resetting to defaults or undoing throws away the list and rebuilds it from the clone through
 * BuildUi. UserSave checks that every required binding has something assigned before it applies
 * the clone, copies it into the original and writes it to file.
 */
using System;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Exceptions;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.PauseMenuUi;
using Calratec.CandideUI.Windows;
using Calratec.Input;
using Calratec.UserSettings;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Shared.Text;

namespace Calratec.CandideUI.PauseMenuUi;

public class CandideControlsSettings: CandideVerticalStackPanel, ISettingsCategoryUi
{
	/// <summary>
	/// Last applied and saved bindings; Undo restores from it, and UserSave copies the accepted
	/// clone into it.
	/// </summary>
	private readonly ControlsUserSettings _originalSettings;
	/// <summary>
	/// Working copy that every input edits; HasChanges on it is the dirty flag reported by
	/// HasChanges().
	/// </summary>
	private readonly ControlsUserSettings _settings;
	private readonly CandideVerticalStackPanel _settingsPanel;
	/// <summary>
	/// Picks which bindings BuildUi lists and which input kind they edit; it starts from whether
	/// controller input is enabled.
	/// </summary>
	private bool _isGamePad;
	
	public CandideControlsSettings(ControlsUserSettings settings)
	{
		ControllerUseDefaultNavigation = true;
		_originalSettings = settings;
		_settings = settings.Clone();
		DefaultColumnProportion = Proportion.Fill;
		_settingsPanel = new CandideVerticalStackPanel
		{
			DefaultColumnProportion = Proportion.Fill, DefaultRowProportion = Proportion.GridDefault,
			Padding = new CandideThickness(6, 0, 12, 0), ControllerUseDefaultNavigation = true
		};

		var buttonPanel = new CandideGrid
		{
			HorizontalAlignment = HorizontalAlignment.Stretch
		};

		_isGamePad = CandideUiSystem.ControllerEnabled;
		
		var mouseToggle = new CandideToggleButton
		{
			GridColumn = 0, IsToggled = !_isGamePad, LockWhenToggledOn = true,
			HorizontalAlignment = HorizontalAlignment.Stretch, Padding = new CandideThickness(4, 3, 6, 0)
		};
		mouseToggle.SetChild(new TranslationCenteredTextLayout
		{
			StringId = "SettingsKeybindings_MouseAndKeyboard", HorizontalAlignment = HorizontalAlignment.Center,
			Padding = new CandideThickness(0, 1, 0, 5)
		});
		
		var controllerToggle = new CandideToggleButton
		{
			GridColumn = 1, IsToggled = _isGamePad, LockWhenToggledOn = true,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			Padding = new CandideThickness(4, 3, 6, 0)
		};
		controllerToggle.SetChild(new TranslationCenteredTextLayout
		{
			StringId = "SettingsKeybindings_HandController", HorizontalAlignment = HorizontalAlignment.Center,
			Padding = new CandideThickness(0, 1, 0, 5)
		});
		
		// The flag handler is added before ClearToggles, so _isGamePad is already updated when
		// ClearToggles calls BuildUi.
		mouseToggle.ToggledOn += (_, _) => _isGamePad = false;
		mouseToggle.ToggledOn += ClearToggles;

		controllerToggle.ToggledOn += (_, _) => _isGamePad = true;
		controllerToggle.ToggledOn += ClearToggles;

		buttonPanel.AddChild(mouseToggle);
		buttonPanel.AddChild(controllerToggle);
		
		AddChild(buttonPanel);

		AddChild(new CandideLabelButton(154)
		{
			Margin = new CandideThickness(4), Text = StringDefinitions.GetString("SettingsKeybindings_ResetToDefault"),
			OnClickAction = () =>
			{
				OnClickedSoundEvent = "event:/interface/navigate";
				// The confirmation needs a desktop to show on, so without one the reset is
				// skipped.
				if (Desktop == null)
				{
					return;
				}
				CandideModalWindow.ShowConfirmationModal(Desktop,
					StringDefinitions.GetString("SettingsKeybindings_ResetToDefaultConfirm"),
					() =>
					{
						// The reset changes only the working copy, and marking it changed lets
						// Undo bring back the original.
						_settings.ResetToDefault();
						_settings.HasChanges = true;
						BuildUi();
					});
			}
		});
		
		AddChild(new CandideHorizontalSeparator
		{
			HorizontalAlignment = HorizontalAlignment.Stretch
		});

		// Fills _settingsPanel before it is placed in the scroll viewer; later rebuilds reuse the
		// same panel instance.
		BuildUi();
		
		var scrollViewer = new CandideVerticalScrollViewer
		{
			VerticalAlignment = VerticalAlignment.Bottom
		};
		scrollViewer.SetChild(_settingsPanel);
		AddChild(scrollViewer);
		return;

		// Turns off every toggle in the button row except the one just switched on, then rebuilds
		// the list for the new view. The cast expects every child of buttonPanel to be a
		// CandideToggleButton.
		void ClearToggles(object? sender, EventArgs e)
		{
			foreach (var uiElement in buttonPanel.ChildrenEnumerable)
			{
				if (!ReferenceEquals(uiElement, sender))
				{
					((CandideToggleButton) uiElement).IsToggled = false;
					OnClickedSoundEvent = "event:/interface/navigate";
				}
			}

			BuildUi();
		}
	}

	private void BuildUi()
	{
		_settingsPanel.ClearChildren();
		// Lists only bindings flagged for the current view; one shown for both views appears in
		// either.
		foreach (var (key, value) in _settings.KeybindMap)
		{
			if (_isGamePad && !value.DisplayForGamePad)
			{
				continue;
			}
			
			if (!_isGamePad && !value.DisplayForMouse)
			{
				continue;
			}

			// Any edit in the created input marks the working copy as changed.
			var element = CandideUiSettingsHelper.CreateKeybindingInput(_isGamePad, key, value, () =>
			{
				_settings.HasChanges = true;
			});

			_settingsPanel.AddChild(element);
		}
	}
	
	public bool HasChanges()
	{
		return _settings.HasChanges;
	}
	
	/// <summary>
	/// Does nothing when there are no changes; otherwise restores the original bindings, applies
	/// them and rebuilds the list.
	/// </summary>
	public void Undo()
	{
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
		// Each binding is checked against both views whatever the current one is. For example, a
		// controller binding with no button set and CanBeNull false shows an error naming the
		// action, and nothing is applied or saved.
		foreach (var (action, keys) in _settings.KeybindMap)
		{
			if (keys.DisplayForGamePad)
			{
				if (keys.Buttons.Any(b => b.HasValue) == false && keys.CanBeNull == false)
				{
					if (Desktop == null)
					{
						return;
					}
					CandideModalWindow.ShowErrorModal(Desktop, StringDefinitions.GetFormatString("SettingsKeybindings_WarningMissingBindingController", action.GetName()));
					return;
				}
			}

			if (keys.DisplayForMouse)
			{
				// Mouse view counts as bound if any mouse button has a value or any key is neither
				// null nor Keys.None.
				if ((keys.MouseButtons.Any(k => k.HasValue) == false && keys.Keys.Any(k => k != null && k != Keys.None) == false) && keys.CanBeNull == false)
				{
					if (Desktop == null)
					{
						return;
					}
					CandideModalWindow.ShowErrorModal(Desktop, StringDefinitions.GetFormatString("SettingsKeybindings_WarningMissingBindingMouse", action.GetName()));
					return;
				}
			}
		}

		// Only reached when every binding passed: apply, copy into the original, write the
		// original to file, then clear the dirty flag.
		_settings.ApplySettings();
		_originalSettings.Load(_settings);
		ControlsUserSettings.SaveToFile(_originalSettings);
		_settings.HasChanges = false;
	}
}
