/*
 * A variant of the stats window with no tabs. The left column holds the buff and debuff rows plus
 * a row containing the player's inventory and equipment controls; a StatsControl_Console sits on
 * the right. The inventory control is given the equipment control, and an inventory error from
 * either one closes the window. On show, controller focus tries to enter the inventory grid and
 * the stats control is bound to the local player.
 */
using Calratec.CandideUI.Components;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.CalratecUI.UserControls;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Microsoft.Xna.Framework;
using Shared.Text;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.Windows;

public class StatsDetailsWindow_Console : CalratecExtendedWindow
{
	private readonly StatsControl_Console _statsControl;
	private readonly EquipmentControl _equipmentControl;
	private readonly PlayerInventoryUserControl _playerInventoryControl;
	
	public StatsDetailsWindow_Console() : base(WindowGraphics.Standard)
	{
		_statsControl = new StatsControl_Console
		{
			Width = 300,
			Height = 420,
		};
		
		var mainPanel = new CalratecHorizontalStackPanel
		{
			Width = 320
		};
		
		_equipmentControl = new EquipmentControl
		{
			GridColumn = 1,
		};
		
		// Passes false where PlayerInventoryWindow passes its extensions-and-recipes flag.
		// Tooltips grow to the left.
		_playerInventoryControl = new PlayerInventoryUserControl(false, true, _equipmentControl)
		{
			GridColumn = 0,
			InventoryControl =
			{
				PreferredTooltipGrowthDirection = CandideTooltipGrowthDirection.Left
			}
		};

		// Both controls close the window on an inventory error, so a failure in either one takes
		// down the whole window.
		_equipmentControl.OnInventoryError += (_, _) =>
		{
			Close();
		};
		_playerInventoryControl.OnInventoryError += (_, _) =>
		{
			Close();
		};

		mainPanel.AddChild(_playerInventoryControl, false);
		mainPanel.AddChild(_equipmentControl, false);
		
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
		// The second argument is true here, whereas StatsDetailsWindow passes false.
		buffRowPanel.AddChild(new BuffsUserControl(true, true)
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
		debuffRowPanel.AddChild(new BuffsUserControl(false, true)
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
		
		leftPanel.AddChild(mainPanel, false);
		
		panel.AddChild(leftPanel, false);
		
		panel.AddChild(new CandideVerticalSeparator
		{
			VerticalAlignment = VerticalAlignment.Stretch,
			Margin = new CandideThickness(6)
		}, false);
		
		panel.AddChild(_statsControl, false);

		var rootPanel = new CandidePanel();
		rootPanel.AddChild(panel, false);
		
		SetChild(rootPanel);
	}
	
	/// <summary>
	/// Public hook so outside code can make the embedded inventory control rebuild its slots.
	/// </summary>
	public void OnInventorySlotsChanged()
	{
		_playerInventoryControl.InvalidateSlots();
	}
	
	protected override void OnWindowShown()
	{
		base.OnWindowShown();
		// Focus is moved into the inventory grid before the stats control receives the local
		// player's entity id.
		_playerInventoryControl.InventoryControl.Grid.ControllerTryNavigateInto();
		_statsControl.EntityId = GameState.LocalPlayer.EntityId;
	}
}
