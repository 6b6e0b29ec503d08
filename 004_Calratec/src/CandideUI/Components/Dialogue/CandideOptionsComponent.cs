/*
 * Shows the available choices of a dialogue option set as buttons in a scrolling stack, and tells
 * its owner through ShowOptions and HideOptions when to display them. SetOptions rebuilds the list
 * each time. Clicking a button reports the choice to the runner, clears the list, raises
 * HideOptions and plays a navigate sound. ResetOptions clears and hides the list.
 */
namespace Calratec.CandideUI.Components.Dialogue;

using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Components.Buttons;
using Calratec.Dialogue;
using Calratec.Sound;

public class CandideOptionsComponent : CandidePanel
{
	public event EventHandler HideOptions;
	public event EventHandler ShowOptions;

	private readonly CandideVerticalStackPanel _optionsPanel;

	public CandideOptionsComponent()
	{
		var scrollViewer = new CandideVerticalScrollViewer
		{
		};
		_optionsPanel = new CandideVerticalStackPanel
		{
		};
		scrollViewer.SetChild(_optionsPanel);

		AddChild(scrollViewer);
	}

	public void ResetOptions()
	{
		_optionsPanel.ClearChildren();
		Visible = false;
		HideOptions?.Invoke(this, EventArgs.Empty);
	}

	public void SetOptions(DialogueOption[] options, DialogueRunner runner)
	{
		_optionsPanel.ClearChildren();

		// An empty array hides the panel. If options exist but none is available, the panel is
		// still shown and ShowOptions is raised with no buttons.
		if (options.Length == 0)
		{
			Visible = false;
			HideOptions?.Invoke(this, EventArgs.Empty);
			return;
		}

		Visible = true;

		foreach (var option in options)
		{
			// Unavailable options get no button at all.
			if (option.IsAvailable)
			{
				var button = new CandideButtonBase
				{
					Padding = new CandideThickness(6, 4, 6, 5),
					Margin = new CandideThickness(0, 1, 0, 1),
					OnClickAction = () =>
					{
						// The option's id and text id are passed to the runner. Each button
						// captures its own loop variable, so it reports the option it was built
						// for.
						runner.SetSelectedOption(option.DialogueOptionID, option.TextID);
						_optionsPanel.ClearChildren();
						HideOptions?.Invoke(this, EventArgs.Empty);
						SoundPlayer.PlayEventOneShot("event:/interface/navigate");
					},
				};
				button.SetChild(
					new CandideTextLabel
					{
						Text = option.Line.Text.Text,
						Wrap = true,
						Width = 180,
						HorizontalAlignment = HorizontalAlignment.Stretch,
					});
				_optionsPanel.AddChild(button);
			}
		}

		ShowOptions?.Invoke(this, EventArgs.Empty);
	}
}
