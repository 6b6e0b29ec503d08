/*
 * Shows a strip of tab buttons above a single content control for a job's recipes, furniture or
 * shop. The tabs are built once, on the first SetState call that carries at least one state, from
 * whichever of the three states are non-null. Recipes is preferred as the opening tab, then Shop,
 * then Furniture, and the strip is hidden when only one tab exists. Switching tabs swaps the
 * content control in row 1 and refills it from the shared JobUiContext state. An empty control is
 * layered over the content when there are no states or no citizen is assigned.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.Tooltip;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.JobUiNew.UserControls;

public class JobMiddleUserControl : CandidePanel
{
	private enum Tab
	{
		Recipes,
		Furniture,
		Shop
	}

	private Tab _currentTab;

	private readonly CandideGrid _tabGrid;
	private readonly CandideGrid _mainGrid;

	/// <summary>
	/// Stays empty until a SetState call supplies a state; while empty, SetState retries building
	/// the tabs and SetInventoryState does nothing.
	/// </summary>
	private readonly HashSet<Tab> _possibleTabs = new();

	private readonly MiddleEmptyUserControl _emptyUserControl = new() { GridRow = 1 };
	private readonly MiddleRecipesUserControl _recipesControl = new() { GridRow = 1 };
	private readonly MiddleFurnitureUserControl _furnitureControl = new() { GridRow = 1, };
	private readonly MiddleShopUserControl _shopControl = new() { GridRow = 1 };


	public JobMiddleUserControl()
	{
		Width = 207;
		VerticalAlignment = VerticalAlignment.Stretch;

		_mainGrid = new CandideGrid
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Stretch,
			DefaultColumnProportion = Proportion.Fill,
			RowsProportions = { Proportion.Auto, Proportion.Fill }
		};

		_tabGrid = new CandideGrid
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			GridRow = 0
		};
		
		_mainGrid.AddChild(_tabGrid, false);
		AddChild(_mainGrid, false);
		
	}

	public void SetState(JobRecipesState? recipesState, JobFurnitureState? furnitureState, JobShopState? shopState)
	{
		// The tabs are built only once, so a state that is null on that first call never gets a
		// tab, even if later calls supply it.
		if (_possibleTabs.Count == 0)
		{
			if (recipesState != null) _possibleTabs.Add(Tab.Recipes);
			if (shopState != null) _possibleTabs.Add(Tab.Shop);
			if (furnitureState != null) _possibleTabs.Add(Tab.Furniture);

			// For example, a job with only furniture and shop states opens on Shop; a job with all
			// three opens on Recipes.
			if (_possibleTabs.Contains(Tab.Recipes)) _currentTab = Tab.Recipes;
			else if (_possibleTabs.Contains(Tab.Shop)) _currentTab = Tab.Shop;
			else if (_possibleTabs.Contains(Tab.Furniture)) _currentTab = Tab.Furniture;

			var y = 0;
			// Buttons take columns 0, 1, 2 in the order the set enumerates its tabs, which is
			// independent of the opening-tab priority above.
			foreach (var possibleTab in _possibleTabs)
			{
				string iconId;
				StringId textId;

				switch (possibleTab)
				{
					case Tab.Recipes:
						iconId = "blacksmith";
						textId = "Job_Recipes";
						break;
					case Tab.Furniture:
						iconId = "ui:furniture_mode";
						textId = "Constructions_FurnitureMode";
						break;
					case Tab.Shop:
						iconId = "coin";
						textId = "Job_Shop";
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}

				// Only the opening tab's button starts toggled, and LockWhenToggledOn keeps a
				// toggled button from being clicked off.
				var btn = new CandideToggleIconLabelButton(iconId, IconFlag.L, labelWidth: null)
				{
					GridColumn = y,
					IsToggled = possibleTab == _currentTab,
					LockWhenToggledOn = true,
					HorizontalAlignment = HorizontalAlignment.Stretch,
					Padding = new(1, 1, 1, 2),
					GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
					Text = textId.GetTranslation(),
				};

				// Every child of the tab grid is one of these buttons, which the cast relies on.
				// The handler captures its own tab, turns the other buttons off and lets SelectTab
				// swap the content.
				btn.ToggledOn += (_, _) =>
				{
					foreach (var child in _tabGrid.ChildrenEnumerable)
					{
						if (child != btn)
						{
							((CandideToggleButton)child).IsToggled = false;
						}
					}

					SoundPlayer.PlayEventOneShot("event:/interface/open_window");
					SelectTab(possibleTab);
				};
				btn.GetTooltipContent = () =>
					new List<CandideUiElement> { new CandideTextLabel { StringId = textId } };

				_tabGrid.AddChild(btn, false);
				y++;
			}

			// At least one tab exists here, so the opening tab's control is placed in row 1; with
			// just one tab the strip is hidden and that control is the only content.
			if (_possibleTabs.Count != 0)
			{
				switch (_currentTab)
				{
					case Tab.Recipes:
						_mainGrid.AddChild(_recipesControl, false);
						break;
					case Tab.Furniture:
						_mainGrid.AddChild(_furnitureControl, false);
						break;
					case Tab.Shop:
						_mainGrid.AddChild(_shopControl, false);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}

				if (_possibleTabs.Count == 1)
				{
					_tabGrid.Visible = false;
				}
			}
		}

		// With no states at all, or no citizen assigned, the empty control covers row 1 (once) and
		// content is not refreshed; once there is a citizen it is taken out and content refreshed.
		_mainGrid.RemoveChild(_emptyUserControl);
		// This condition does not require the tabs to have been built; with no states at all,
		// _currentTab keeps its default of Recipes but only the empty control is shown.
		if (recipesState == null && furnitureState == null && shopState == null || !JobUiContext.State.CitizenId.HasValue)
		{
			_mainGrid.AddChild(_emptyUserControl, false);
			return;
		}

		// Only the visible tab's control is refreshed; the others get fresh state from SelectTab
		// when they are shown.
		switch (_currentTab)
		{
			case Tab.Recipes:
				_recipesControl.SetRecipesState(recipesState);
				break;
			case Tab.Furniture:
				_furnitureControl.SetFurnitureState(furnitureState);
				break;
			case Tab.Shop:
				_shopControl.SetShopState(shopState);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	private void SelectTab(Tab tab)
	{
		if (_currentTab == tab) return;

		_currentTab = tab;
		// The empty control, if shown, is taken out first and put back over the new content, so index
		// 1 is the content control; index 0 is the tab grid, added first in the constructor.
		var showEmpty = _mainGrid.RemoveChild(_emptyUserControl);
		_mainGrid.RemoveChildAt(1);

		switch (_currentTab)
		{
			case Tab.Recipes:
				// A tab switch carries no new state, so both the tab's own state and the inventory
				// states are read from the shared context; SetInventoryState only fed the tab that
				// was active.
				_recipesControl.SetRecipesState(JobUiContext.State.RecipesState);
				_recipesControl.SetInventoryState(JobUiContext.State.InventoryStorageState, JobUiContext.State.ResourceStorageState, JobUiContext.State.PlayerInventoryState);
				_mainGrid.AddChild(_recipesControl, false);
				break;
			case Tab.Furniture:
				_furnitureControl.SetFurnitureState(JobUiContext.State.FurnitureState);
				_furnitureControl.SetInventoryState(JobUiContext.State.InventoryStorageState, JobUiContext.State.ResourceStorageState, JobUiContext.State.PlayerInventoryState);
				_mainGrid.AddChild(_furnitureControl, false);
				break;
			case Tab.Shop:
				_shopControl.SetShopState(JobUiContext.State.ShopState);
				_shopControl.SetInventoryState(JobUiContext.State.InventoryStorageState, JobUiContext.State.ResourceStorageState, JobUiContext.State.PlayerInventoryState);
				_mainGrid.AddChild(_shopControl, false);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}

		if (showEmpty) _mainGrid.AddChild(_emptyUserControl, false);
	}

	public void SetInventoryState(JobInventoryStorageState? inventoryStorageState,
		JobResourceStorageState? resourceStorageState, JobPlayerInventoryState? playerInventoryState)
	{
		// Before the tabs exist, no content control is mounted, so inventory updates are dropped.
		if (_possibleTabs.Count == 0) return;
		
		switch (_currentTab)
		{
			case Tab.Recipes:
				_recipesControl.SetInventoryState(inventoryStorageState, resourceStorageState, playerInventoryState);
				break;
			case Tab.Furniture:
				_furnitureControl.SetInventoryState(inventoryStorageState, resourceStorageState, playerInventoryState);
				break;
			case Tab.Shop:
				_shopControl.SetInventoryState(inventoryStorageState, resourceStorageState, playerInventoryState);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	public override void Update(GameTime gameTime)
	{
		base.Update(gameTime);
	}

	public bool IsShopMounted()
	{
		// True only while the shop tab is the current one and its control is visible; the
		// right-click handler of the resources panel sells items when this holds.
		return _currentTab == Tab.Shop && _shopControl.Visible;
	}
}
