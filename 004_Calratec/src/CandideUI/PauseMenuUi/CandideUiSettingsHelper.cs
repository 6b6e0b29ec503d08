/*
 * Builds the individual rows of the pause-menu settings pages: a checkbox, a labelled spinner over
 * a fixed set of choices, an integer spinner, a 0–100 volume slider and a key-binding row. Each
 * factory takes the current value and a change callback, sets up the control with the shared
 * vertical spacing and returns an element for the caller to place in its own layout. In the
 * checkbox, choice, integer and volume factories the callback is subscribed only after the initial
 * value is applied, so building a row never reports a change. The helpers keep no setting values
 * themselves; only the callbacks carry changes back.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CalratecUI.Input;
using Calratec.CandideUI.Tooltip;
using Calratec.Sound;
using Calratec.Toolkit;
using Calratec.UserSettings;
using DorleZa.Shared.Helpers;
using ObteRa.Saving;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using Shared;
using Shared.Text;


namespace Calratec.CandideUI.PauseMenuUi;

public static class CandideUiSettingsHelper {
	/// <summary>
	/// Spacing shared by the rows built here, so changing it shifts the spacing on every page that
	/// uses these helpers.
	/// </summary>
	private static readonly int DefaultMargin = 6;

	public static CalratecCheckboxLabel CreateCheckboxSetting(bool value, string label, string description, Action<bool> onValueChanged) {
		// A blank or whitespace description leaves GetTooltipContent null instead of producing a
		// tooltip with empty text.
		var checkboxUi = new CalratecCheckboxLabel(CheckboxType.Medium) {
			Text = label,
			GetTooltipContent = string.IsNullOrWhiteSpace(description)
				? null
				: () => [new CandideTextLabel { Text = description, Wrap = true }]
		};
		checkboxUi.Checkbox.IsToggledOn = value;
		checkboxUi.Margin = new CandideThickness(0, DefaultMargin, 0, DefaultMargin);
		// Subscribed after IsToggledOn is set, so the initial state does not invoke
		// onValueChanged.
		checkboxUi.Checkbox.Toggled += (_, b) => onValueChanged(b);
		return checkboxUi;
	}

	/// <summary>
	/// Convenience overload that discards the spinner reference and adds no random button.
	/// </summary>
	public static CandideUiElement CreateEnumSpinnerSetting<T>(T value, string label, IReadOnlyCollection<ValueSpinnerValue<T>> valueSpinnerValues, Action<T> onValueChanged) {
		return CreateEnumSpinnerSetting(value, label, valueSpinnerValues, onValueChanged, out _);
	}

	/// <summary>
	/// Returns the bare spinner when the label is blank, otherwise a vertical stack with a header
	/// row above the spinner; outSpinner is the spinner itself either way, even when it is wrapped
	/// in the stack.
	/// </summary>
	public static CandideUiElement CreateEnumSpinnerSetting<T>(T value, string label, IReadOnlyCollection<ValueSpinnerValue<T>> valueSpinnerValues, Action<T> onValueChanged, out CandideValueSpinner<T> outSpinner, Action onRandomButtonClick = null) {
		ValueSpinnerValue<T> spinnerValue = null;
		// There is no break, so if several entries equal value the last one is selected;
		// Equals(object, object) also handles null and boxed values.
		foreach (var valueSpinnerValue in valueSpinnerValues) {
			if (Equals(valueSpinnerValue.Value, value))
				spinnerValue = valueSpinnerValue;
		}

		// With no matching entry the first entry is shown after a warning; an empty collection
		// makes First() throw InvalidOperationException.
		if (spinnerValue == null) {
			WarningHelper.Warning($"{nameof(CreateEnumSpinnerSetting)}: The {nameof(ValueSpinnerValue<T>)} array provided do not contain the already set Value {value}");
			spinnerValue = valueSpinnerValues.First();
		}

		var spinner = new CandideValueSpinner<T>(valueSpinnerValues) {
			HorizontalAlignment = HorizontalAlignment.Stretch,
			Value = spinnerValue,
			Margin = new CandideThickness(0, DefaultMargin),
			MinWidth = 180,
			MaxWidth = 180,
			OnClickLeftOrRightSoundEvent = "event:/interface/main menu/ui_mainmenu_click"
		};
		outSpinner = spinner;

		spinner.OnValueChanged += (_, spinnerValue) => {
			if (Equals(spinner.Value, value))
				return;

			onValueChanged(spinnerValue.Value);
		};

		// Without a label the spinner is returned on its own, with only a top margin in place of
		// the symmetric one.
		if (string.IsNullOrWhiteSpace(label)) {
			spinner.Margin = new CandideThickness(0, DefaultMargin, 0, 0);
			return spinner;
		}

		var container = new CandideVerticalStackPanel {
			Margin = new CandideThickness(0, DefaultMargin, 0, 0),
			HorizontalAlignment = HorizontalAlignment.Stretch,
			DefaultColumnProportion = Proportion.Fill
		};

		// With a random callback the header becomes a row of the label and a dice button; the
		// callback is copied into a local that the button's click lambda captures.
		if (onRandomButtonClick != null) {
			var randomButtonClick = onRandomButtonClick;
			var headerPanel = new CalratecHorizontalStackPanel {
				VerticalAlignment = VerticalAlignment.Center
			};
			headerPanel.AddChild(new CandideTextLabel {
				Text = label,
				VerticalAlignment = VerticalAlignment.Center
			});
			headerPanel.AddChild(new CandideIconButton(Icons.Dice) {
				Enabled = true,
				Margin = new CandideThickness(DefaultMargin, 0, 0, 0),
				OnClickAction = () => randomButtonClick()
			});
			container.AddChild(headerPanel);
		} else {
			container.AddChild(new CandideTextLabel {
				Text = label
			});
		}

		// Added after the header so the spinner sits below its label.
		container.AddChild(spinner);

		return container;
	}

	/// <summary>
	/// The description gets the same treatment as in the checkbox row; only ValueChangedByUser is
	/// forwarded, and it is subscribed after Value, Max and Min are set here.
	/// </summary>
	public static CalratecIntSpinnerLabel CreateIntSpinnerSetting(int value, int min, int max, string label, string description, Action<int> onValueChanged) {
		var spinnerUi = new CalratecIntSpinnerLabel {
			Text = label,
			GetTooltipContent = string.IsNullOrWhiteSpace(description)
				? null
				: () => {
					return [
						new CandideTextLabel { Text = description, Wrap = true }
					];
				}
		};
		spinnerUi.IntSpinner.Value = value;
		spinnerUi.IntSpinner.Max = max;
		spinnerUi.IntSpinner.Min = min;
		spinnerUi.Margin = new CandideThickness(0, DefaultMargin, 0, 0);
		spinnerUi.IntSpinner.ValueChangedByUser += (_, i) => onValueChanged(i);
		return spinnerUi;
	}

	/// <summary>
	/// value is a fraction from 0 to 1 while the slider works in 0–100 steps of 5; for example 0.35
	/// shows the slider at 35 and the caption as 35% under an English culture.
	/// </summary>
	public static CandideUiElement CreateVolumeSlider(float value, string label, Action<float> onValueChanged) {
		var labelWidth = 96;
		var valueCaptionWidth = 50;
		var contaipner = new HorizontalBar { GridColumn = 1 };
		var slider = new CalratecHorizontalSlider {
			Value = value * 100f,
			Maximum = 100f,
			Minimum = 0f,
			StepValue = 5,
			Width = 110
		};
		contaipner.SetChild(slider);
		var grid = new CandideGrid {
			ColumnsProportions = { Proportion.Auto, Proportion.Fill, Proportion.Auto },

			Margin = new CandideThickness(0, DefaultMargin),
		};
		grid.AddChild(new TranslationCenteredTextLayout(labelWidth) { Text = label, Margin = new CandideThickness(0, 0, DefaultMargin, 0), GridColumn = 0 });
		grid.AddChild(contaipner);
		var valueText = new CandideTextLabel {
			Text = $"{value:P0}",
			GridColumn = 2,
			Width = valueCaptionWidth,
			TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Right,
		};
		grid.AddChild(valueText);
		// Moving the slider to 40 gives 40 / 100f = 0.4, which goes to onValueChanged and then
		// refreshes the caption, so the caller always receives the fraction, not the slider
		// position.
		slider.ValueChangedByUser += (_, i) => {
			var value = i / 100f;
			onValueChanged(value);
			valueText.Text = value.ToString("P0");
		};
		return grid;
	}

	/// <summary>
	/// A row of the action's name in a fixed 120-wide right-aligned column followed by the binding
	/// input; onValueChanged is handed to the input rather than subscribed here.
	/// </summary>
	public static CandideUiElement CreateKeybindingInput(bool isGamePadKeybinding, PlayerKeyAction playerKeyAction, PlayerKeyBinds keyBind, Action onValueChanged) {
		var container = new CalratecHorizontalStackPanel { Margin = new CandideThickness(0, DefaultMargin) };

		container.AddChild(new TranslationCenteredTextLayout {
			Text = playerKeyAction.GetName(),
			VerticalAlignment = VerticalAlignment.Center,
			TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Right,
			TextStyle = CandideTextStyle.Main,
			Width = 120,
			Margin = new CandideThickness(0, 0, DefaultMargin, 0)
		});

		container.AddChild(new CandideKeyBindingInput(isGamePadKeybinding, playerKeyAction, keyBind, onValueChanged));

		return container;
	}
}
