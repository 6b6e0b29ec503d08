/*
 * Toggle button for one god that shows its icon and, unless the god data has NoUnlocks set, a
 * level label above a vertical progress bar. Gods with NoUnlocks start enabled and show only the
 * icon. Other gods start disabled with a dimmed icon until IsGodUnlocked is set to true. Progress
 * and Level forward straight to the bar and the label.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Models.Gods;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.WorshipUi.Altar2;

public class GodProgressView : CandideToggleButton
{
	private readonly CandideVerticalProgressBar _progressBar;

	private readonly CandideTextLabel _textLabel;

	private readonly CandideIcon _icon;

	private readonly bool _noUnlocks;

	public float Progress
	{
		get
		{
			return _progressBar.Progress;
		}
		set
		{
			_progressBar.Progress = value;
		}
	}

	public int Level
	{
		set
		{
			// Ignored for gods without unlocks, whose label is never shown. Level 0 shows an empty
			// label.
			if (!_noUnlocks)
			{
				_textLabel.Text = ((value == 0) ? string.Empty : value.ToString());
			}
		}
	}

	public bool IsGodUnlocked
	{
		set
		{
			// Overrides the enabled state chosen in the constructor, whatever NoUnlocks is.
			if (value)
			{
				base.Enabled = true;
				_icon.IconFlags = IconFlag.IsHoverable;
			}
			else
			{
				base.Enabled = false;
				_icon.IconFlags = IconFlag.Disabled | IconFlag.IsHoverable;
			}
		}
	}

	public GodProgressView(GodData godData)
	{
		CalratecHorizontalStackPanel calratecHorizontalStackPanel = new CalratecHorizontalStackPanel();
		_noUnlocks = godData.NoUnlocks;
		base.Enabled = _noUnlocks;
		_icon = new CandideIcon(_noUnlocks ? IconFlag.IsHoverable : (IconFlag.Disabled | IconFlag.IsHoverable))
		{
			Icon = godData.IconId,
			Scale = new Vector2(0.5f)
		};
		CandideGrid grid = new CandideGrid
		{
			RowsProportions = 
			{
				Proportion.Auto,
				Proportion.Fill
			},
			VerticalAlignment = VerticalAlignment.Stretch
		};
		// The bar starts at 0.05 until Progress is assigned.
		_progressBar = new CandideVerticalProgressBar
		{
			VerticalAlignment = VerticalAlignment.Stretch,
			Progress = 0.05f,
			GridRow = 1,
			Width = 17
		};
		_textLabel = new CandideTextLabel
		{
			Text = "",
			TextStyle = CandideTextStyle.ItemStackText,
			HorizontalAlignment = HorizontalAlignment.Center,
			TextAlign = TextHorizontalAlignment.Center,
			VerticalAlignment = VerticalAlignment.Center
		};
		grid.AddChild(_textLabel);
		grid.AddChild(_progressBar);
		calratecHorizontalStackPanel.AddChild(_icon);
		// The grid is always built, but it is attached only for gods that have unlocks.
		if (!_noUnlocks)
		{
			calratecHorizontalStackPanel.AddChild(grid);
		}
		SetChild(calratecHorizontalStackPanel);
	}
}
