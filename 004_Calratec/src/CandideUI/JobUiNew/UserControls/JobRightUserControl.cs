/*
 * Lays out the job window's right column as a vertical stack: a citizen header, a row of tab
 * buttons and a third slot whose content depends on the chosen tab. The Work orders tab shows the
 * job's sources, order list and output inventory together; the Citizen tab shows citizen stats;
 * the Building tab shows a building view. The buttons are created on the first SetState call, with
 * a Building tab always present and the others only when their state exists. Every SetState call
 * refreshes the header and the work-order controls, whether or not that tab is shown.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.JobUiNew.UserControls.SubControls;
using Calratec.CandideUI.JobUiNew.UserControls.SubControls.Building;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.JobUiNew.UserControls;

public class JobRightUserControl : CandidePanel
{

	private enum Tab
	{
		WorkOrders,
		Citizen,
		Building
	}

	private readonly CandideGrid _tagButtonsGrid;
	private readonly CandideGrid _mainGrid;

	private Tab _currrentTab;

	private readonly JobCitizenUserControl _citizenControl = new()
	{
		GridRow = 0,
		HorizontalAlignment = HorizontalAlignment.Center,
	};

	private readonly JobSourcesUserControl _sourcesControl = new()
	{
		GridRow = 0,
		HorizontalAlignment = HorizontalAlignment.Center
	};

	private readonly WorkOrdersListUserControl _ordersControl = new()
	{
		GridRow = 1,
		HorizontalAlignment = HorizontalAlignment.Center,
		Width = 160,
		Height = 100,
		Margin = new(0, 6),
		Background = Color.Black,
	};

	private readonly JobOutputInventoryUserControl _outputControl = new()
	{
		GridRow = 2,
		HorizontalAlignment = HorizontalAlignment.Center
	};

	/// <summary>
	/// Holds sources, orders and output in rows 0, 1 and 2; it is mounted as the third child
	/// whenever the Work orders tab is chosen.
	/// </summary>
	private readonly CandideGrid _contentPanel = new()
	{
		GridRow = 2,
		HorizontalAlignment = HorizontalAlignment.Center,
		Width = 180,
		RowsProportions = { Proportion.Auto, Proportion.Fill, Proportion.Auto }
	};

	/// <summary>
	/// Cleared and refilled each time the Citizen tab is chosen.
	/// </summary>
	private readonly CandideVerticalStackPanel _citizenStatsPanel = new()
	{
		GridRow = 2,
		HorizontalAlignment = HorizontalAlignment.Center,
		Width = 180,
	};

	public JobRightUserControl()
	{
		_mainGrid = new CandideVerticalStackPanel
		{
			ControllerUseDefaultNavigation = false
		};

		_tagButtonsGrid = new CandideGrid
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			GridRow = 1,
			ControllerUseDefaultNavigation = true
		};

		_contentPanel.AddChild(_sourcesControl, false);
		_contentPanel.AddChild(_ordersControl, false);
		_contentPanel.AddChild(_outputControl, false);
		
		_mainGrid.AddChild(_citizenControl, false);
		_mainGrid.AddChild(_tagButtonsGrid, false);
		_mainGrid.AddChild(_contentPanel, false);

		AddChild(_mainGrid, false);
	}

	/// <summary>
	/// The third child of the stack is always the tab content, and this call replaces it; it relies
	/// on the constructor having added the header and button row first.
	/// </summary>
	private void OnClickAction(Tab tab)
	{
		_mainGrid.RemoveChildAt(2);
		switch (tab)
		{
			case Tab.WorkOrders:
				_mainGrid.AddChild(_contentPanel, false);
				break;
			case Tab.Citizen:
				_citizenStatsPanel.ClearChildren();
				// The citizen is looked up from the shared context, and an unknown citizen leaves
				// the panel empty. The first three tooltip elements are skipped: n takes the
				// values 0, 1 and 2 for them, and elements from n = 3 onward are added.
				if (JobUiContext.State.CitizenId.HasValue && GameState.TryGetActiveCitizen(JobUiContext.State.CitizenId.Value, out var citizen))
				{
					var n = 0;
					foreach (var element in CandideTooltipHelper.BuildActiveCitizenTooltipContent(citizen))
					{
						if (n++ > 2)
						{
							_citizenStatsPanel.AddChild(element, false);
						}
					}
				}
				_mainGrid.AddChild(_citizenStatsPanel, false);
				break;
			case Tab.Building:
				// A new building view is built on each click and filled from the building id in
				// the shared context.
				var building = new BuildingView
				{
					GridRow = 2,
					Width = 180,
					HorizontalAlignment = HorizontalAlignment.Center
				};
				building.SetState(new(JobUiContext.State.BuildingId));
				_mainGrid.AddChild(building, false);
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(tab), tab, null);
		}
	}
	
	public void SetState(Guid jobId, JobSourcesState? jobSourcesState, Guid? citizenId, JobInventoryOutputState? outputInventoryState, JobOrdersState? workOrdersState)
	{
		// The first button created is toggled on, and buttons are created in the same priority
		// order as the opening tab below, so the toggled button always matches the content shown
		// first.
		void CreateCategoryBtn(int column, string iconId, Tab tab)
		{
			var btn = new CandideToggleButton
			{
				GridColumn = column,
				IsToggled = column == 0,
				LockWhenToggledOn = true,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Padding = new(1, 1, 1, 2),
				GetPreferredTooltipGrowthDirection = () =>
					CandideTooltipGrowthDirection.Left,
			};

			var icon = new CandideIcon(IconFlag.None)
			{
				Icon = iconId,
				HorizontalAlignment = HorizontalAlignment.Center
			};

			btn.SetChild(icon);
			// Every child of the button grid is a toggle button made here; the handler turns the
			// others off, then swaps the content.
			btn.ToggledOn += (_, _) =>
			{
				foreach (var child in _tagButtonsGrid.ChildrenEnumerable)
				{
					if (child != btn)
					{
						((CandideToggleButton)child).IsToggled = false;
					}
				}
				
				SoundPlayer.PlayEventOneShot("event:/interface/navigate");
				OnClickAction(tab);
			};

			_tagButtonsGrid.AddChild(btn, false);
		}

		// The buttons are built only on the first call, so a work-order state or citizen that
		// first appears later gets no tab.
		if (_tagButtonsGrid.ChildrenCount == 0)
		{
			var x = 0;
			if (workOrdersState != null) CreateCategoryBtn(x++, "quest_log", Tab.WorkOrders);
			if (citizenId != null) CreateCategoryBtn(x++, "ui:citizen", Tab.Citizen);
			// The Building button takes the next free column: 0, 1 or 2 depending on how many
			// buttons came before.
			CreateCategoryBtn(x, "player_house", Tab.Building);
			if (workOrdersState != null) OnClickAction(Tab.WorkOrders);
			else if (citizenId != null) OnClickAction(Tab.Citizen);
			else OnClickAction(Tab.Building);
		}


		// The sources, orders and output controls are updated even while another tab is shown, so
		// the Work orders tab is current whenever it is mounted again.
		_citizenControl.SetState(citizenId);
		_sourcesControl.SetState(jobId, jobSourcesState);
		_ordersControl.SetState(jobId, workOrdersState);
		_outputControl.SetState(outputInventoryState);
	}
}
