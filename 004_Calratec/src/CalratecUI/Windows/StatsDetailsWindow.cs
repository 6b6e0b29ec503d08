/*
 * Shows the local player's character stats. The left column holds a title, a separator and rows
 * for buffs and debuffs; the right column holds three tab toggle buttons above a fixed-size
 * StatsControl. Toggling a tab clears the others, plays a navigation sound and switches the
 * control's tab. Each time the window is shown, the control is pointed at the local player's
 * entity id.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Text;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.Windows;

public class StatsDetailsWindow : CalratecExtendedWindow
{
	private readonly StatsControl _statsControl;

	public StatsDetailsWindow() : base(WindowGraphics.Standard)
	{
		_statsControl = new StatsControl
		{
			Width = 500,
			Height = 400,
		};
		var buffRowPanel = new CandideVerticalStackPanel
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			DefaultColumnProportion = Proportion.Fill,
			Padding = new CandideThickness(6)
		};
		buffRowPanel.AddChild(new CandideTextLabel
		{
			StringId = (StringId)"StatsUi_Buffs",
			Margin = new CandideThickness(0, 0, 0, 3)
		}, false);
		// The buff and debuff rows differ only in this control's first argument and the label's
		// top margin.
		buffRowPanel.AddChild(new BuffsUserControl(true, false)
		{
			Background = Color.Black,
			Height = 34,
			Width = 200
		}, false);
		
		var debuffRowPanel = new CandideVerticalStackPanel
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			DefaultColumnProportion = Proportion.Fill,
			Padding = new CandideThickness(6)
		};
		debuffRowPanel.AddChild(new CandideTextLabel
		{
			StringId = (StringId)"StatsUi_Debuffs",
			Margin = new CandideThickness(0, 9, 0, 3)
		}, false);
		debuffRowPanel.AddChild(new BuffsUserControl(false, false)
		{
			Background = Color.Black,
			Height = 34,
			Width = 200
		}, false);
	
		var panel = new CalratecHorizontalStackPanel
		{
			Padding = new CandideThickness(12, 12, 12, 12)
		};
		var leftPanel = new CandideVerticalStackPanel();
		leftPanel.AddChild(new CandideTextLabel
		{
			StringId = (StringId)"Ui_CharacterStats",
			HorizontalAlignment = HorizontalAlignment.Center
		}, false);
		leftPanel.AddChild(new CandideHorizontalSeparator
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			Thickness = 1,
			Margin = new CandideThickness(0, 6, 0, 12)
		}, false);
		leftPanel.AddChild(buffRowPanel, false);
		leftPanel.AddChild(debuffRowPanel, false);
		
		panel.AddChild(leftPanel, false);
		
		panel.AddChild(new CandideVerticalSeparator
		{
			VerticalAlignment = VerticalAlignment.Stretch,
			Margin = new CandideThickness(6)
		}, false);

		var rightPanel = new CandideVerticalStackPanel();

		// Tabs are placed by GridColumn, and the index passed to MakeTabToggleButton is used as
		// the column.
		var tabPanel = new CandideGrid
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
		};
		// Only index 0 starts toggled. SetCurrentTab runs only when a button is toggled on, so
		// construction sets the highlight but not the control's tab.
		tabPanel.AddChild(MakeTabToggleButton(0, (StringId)"StatsUi_Damage", StatsControl.StatsControlTab.Damage), false);
		tabPanel.AddChild(MakeTabToggleButton(1, (StringId)"StatsUi_General", StatsControl.StatsControlTab.General), false);
		tabPanel.AddChild(MakeTabToggleButton(2, (StringId)"StatsUi_Resistances", StatsControl.StatsControlTab.Resistances), false);
		
		rightPanel.AddChild(tabPanel, false);
		rightPanel.AddChild(_statsControl, false);
		
		panel.AddChild(rightPanel, false);

		var rootPanel = new CandidePanel();
		rootPanel.AddChild(panel, false);
		
		SetChild(rootPanel);
		// Ends the constructor before the local function. The local function is still callable
		// above, because C# local functions are visible throughout their enclosing method.
		return;

		// Captures tabPanel and _statsControl from the constructor, so each button's handler acts
		// on this window's own grid and stats control.
		CandideToggleButton MakeTabToggleButton(int i, StringId text, StatsControl.StatsControlTab tab)
		{
			var btn = new CandideToggleButton
			{
				GridColumn = i,
				Height = 32,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				IsToggled = i == 0
			};
			
			// Toggling one tab on switches every other tab off, so only one stays selected. This
			// relies on every child of tabPanel being a CandideToggleButton, because each one is
			// cast.
			btn.ToggledOn += (object? sender, EventArgs args) =>
			{
				foreach (var child in tabPanel.ChildrenEnumerable)
				{
					if (child != btn)
						((CandideToggleButton)child).IsToggled = false;
				}
					
				SoundPlayer.PlayEventOneShot("event:/interface/navigate");
				_statsControl?.SetCurrentTab(tab);
			};
			
			btn.SetChild(new CandideTextLabel
			{
				StringId = text,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			});
			return btn;
		}
	}
	
	protected override void OnWindowShown()
	{
		base.OnWindowShown();
		// Set after base.OnWindowShown on every show, so the stats follow whichever entity is the
		// local player at that time.
		_statsControl.EntityId = GameState.LocalPlayer.EntityId;
	}
}
