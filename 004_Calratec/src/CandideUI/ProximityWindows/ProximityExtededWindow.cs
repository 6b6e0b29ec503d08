/*
 * Two proximity window variants that each add a top-right exit button wired to Close. The
 * custom-graphics variant adds the button to the base Panel. The standard variant builds an
 * internal panel holding MainPanel and the button, and overrides SetChild and RemoveChild so that
 * content goes into MainPanel and the exit button is never replaced.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Windows;
using DorleZa.Shared.Models;
using static DorleZa.Shared.Content;

namespace Calratec.CandideUI.ProximityWindows;

public class CustomGraphicsProximityExtendedWindow : CustomGraphicsProximityWindow
{
	public readonly WindowExitButton ExitButton = new WindowExitButton
	{
		HorizontalAlignment = HorizontalAlignment.Right,
		VerticalAlignment   = VerticalAlignment.Top,
	};

	public CustomGraphicsProximityExtendedWindow(CustomBackgroundArgs args) : base(args)
	{
		ExitButton.OnClickAction = Close;
		this.Panel.AddChild(ExitButton);
	}
}

public class ProximityExtendedWindow : ProximityWindow
{
	public readonly WindowExitButton ExitButton = new WindowExitButton
	{
		HorizontalAlignment = HorizontalAlignment.Right,
		VerticalAlignment   = VerticalAlignment.Top,
	};

	/// <summary>
	/// Outer padding is zero; only Standard graphics gives MainPanel the default window padding.
	/// </summary>
	public ProximityExtendedWindow(WindowGraphics graphics = Containers.WindowGraphics.Standard) : base(graphics)
	{
		Padding          = CandideThickness.Zero;
		ExitButton.OnClickAction = Close;
		if (graphics == WindowGraphics.Standard)
		{
			MainPanel.Padding = CandideWindow.DefaultWindowPadding;
		}

		_internalPanel.AddChild(MainPanel);
		_internalPanel.AddChild(ExitButton);

		// Calls base.SetChild directly, because the override would place the internal panel inside
		// MainPanel.
		base.SetChild(_internalPanel);
	}

	public override void SetChild(CandideUiElement child)
	{
		MainPanel.ClearChildren();
		MainPanel.AddChild(child);
	}

	public override void RemoveChild()
	{
		MainPanel.ClearChildren();
	}

	/// <summary>
	/// Field initializers run before the constructor body, so both panels already exist when the
	/// constructor uses them.
	/// </summary>
	private readonly CandidePanel _internalPanel  = new CandidePanel();
	public readonly  CandidePanel MainPanel       = new CandidePanel();
}
