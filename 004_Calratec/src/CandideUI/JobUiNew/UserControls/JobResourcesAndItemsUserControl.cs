/*
 * Builds the job window's left column from three stacked sections: the player's inventory in a
 * scroll viewer, a titled shared storage inventory and a titled list of available building
 * resources. Each section stays hidden until SetState or SetWorkOrdersState passes a non-null
 * state for it. Right-clicking an item in either inventory moves it into the other one, or sells
 * it when the window's shop tab is mounted and the item belongs to the local player. Resource
 * amounts shown are the stored amounts minus what the job's work orders have reserved.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.JobUiNew.UserControls.SubControls;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Text;
using static Calratec.CandideUI.JobUiNew.UserControls.SubControls.JobInventoryStorageControl;
using Calratec.CalratecUI.JobUiNew;

namespace Calratec.CandideUI.JobUiNew.UserControls;

public class JobResourcesAndItemsUserControl: CandidePanel
{
	private bool _initialized;

	private readonly NewJobWindow _jobWindow;

	/// <summary>
	/// Each section is a hidden grid with auto, auto and fill rows. The player section holds the
	/// bare control with no title; the other sections put an uppercase title label above the
	/// control in row 1, centred.
	/// </summary>
	private CandideGrid CreateGridSection(CandideUiElement control, string text, bool isPlayer, int row)
	{
		var grid = new CandideGrid
		{
			RowsProportions = { Proportion.Auto, Proportion.Auto, Proportion.Fill },
			HorizontalAlignment = HorizontalAlignment.Stretch,
			DefaultColumnProportion = Proportion.Fill,
			Visible = false,
			GridRow = row
		};

		if (isPlayer)
		{
			grid.AddChild(control, false);
			return grid;
		}

		control.GridRow = 1;
		control.HorizontalAlignment = HorizontalAlignment.Center;

		grid.AddChild(new CandideTextLabel
		{
			Text = text.ToUpper(System.Globalization.CultureInfo.CurrentCulture),
			HorizontalAlignment = HorizontalAlignment.Stretch,
			TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			Margin = new(0, 9, 0, 0)
		}, false);
		grid.AddChild(control, false);

		return grid;

	}

	/// <summary>
	/// The main grid turns off default controller navigation, and the first time the player
	/// inventory is shown it requests focus.
	/// </summary>
	public JobResourcesAndItemsUserControl(NewJobWindow jobWindow)
	{
		_jobWindow = jobWindow;

		VerticalAlignment = VerticalAlignment.Stretch;

		var mainGrid = new CandideGrid
		{
			RowsProportions = { Proportion.Fill, Proportion.Auto, Proportion.Auto },
			ControllerUseDefaultNavigation = false
		};

		var playerInventoryScrollViewer = new CandideVerticalScrollViewer();
		PlayerInventoryControl = new InventoryControl()
		{
			OnMouseRightClickFunc = OnMouseRightClickFunc,
			OnMouseSpecialClickFunc = args => CandideExtendedInteractionsHandler.InventoryItemSpecialHandler.SpecialAction(args.Slot),
		};
		playerInventoryScrollViewer.SetChild(PlayerInventoryControl);

		_inventoryStorageControl = new()
		{
			OnMouseRightClickFunc = OnMouseRightClickFunc,
			OnMouseSpecialClickFunc = args => CandideExtendedInteractionsHandler.InventoryItemSpecialHandler.SpecialAction(args.Slot),
		};

		_playerInventoryGrid =
			CreateGridSection(playerInventoryScrollViewer, StringDefinitions.GetString("Player_Inventory"), true, 0);
		_inventoryStorageGrid =
			CreateGridSection(_inventoryStorageControl, StringDefinitions.GetString("Object_Storage"), false, 1);
		_resourceGrid =
			CreateGridSection(_resourceDisplayControl, StringDefinitions.GetString("Job_AvailableResources"), false, 2);

		mainGrid.AddChild(_playerInventoryGrid, false);
		mainGrid.AddChild(_inventoryStorageGrid, false);
		mainGrid.AddChild(_resourceGrid, false);

		AddChild(mainGrid, false);
	}

	public readonly InventoryControl PlayerInventoryControl;
	private readonly CandideGrid _playerInventoryGrid;

	private readonly JobInventoryStorageControl _inventoryStorageControl;
	private readonly CandideGrid _inventoryStorageGrid;

	private readonly CandideGrid _resourceGrid;
	/// <summary>
	/// The display is limited to these six resource ids; SetWorkOrdersState supplies the amounts.
	/// </summary>
	private readonly ResourceDisplayControl _resourceDisplayControl = new ResourceDisplayControl(new[]
	{
		"resource:lumber",
		"resource:stone",
		"resource:clay",
		"resource:brick",
		"resource:marble",
		"resource:concrete"
	});

	/// <summary>
	/// Returns false when nothing was done: an empty slot, an inventory not found among the active
	/// ones, no partner inventory, a blocked sale or a failed move. It returns true after a
	/// successful move, and otherwise the sale's own result.
	/// </summary>
	private bool OnMouseRightClickFunc(InventoryControlOnMouseRightClickArgs args)
	{
		if (args.ItemInstance == null)
			return false;

		var itemInventoryId = args.Inventory.Model.Id;
		if (!GameState.TryGetActiveInventory(itemInventoryId, out var itemInventory))
		{
			WarningHelper.Warning($"{nameof(JobResourcesAndItemsUserControl)}: Couldn't find secondary inventory in the active inventories");
			return false;
		}

		// The partner inventory is the opposite side of the click: storage for a player item,
		// player for a storage item. An item from any other inventory gets no partner.
		Guid? secondaryInventoryId = null;
		if (itemInventory.Model.Id == PlayerInventoryControl.Inventory?.Model.Id)
		{
			// This returns before the shop check below, so a right-click on a player item does
			// nothing while the storage control is not visible, even with the shop mounted.
			if (!_inventoryStorageControl.Visible) return false;
			secondaryInventoryId = _inventoryStorageControl.Inventory?.Model.Id;
		}
		else if (itemInventory.Model.Id == _inventoryStorageControl.Inventory?.Model.Id)
		{
			if (!PlayerInventoryControl.Visible) return false;
			secondaryInventoryId = PlayerInventoryControl.Inventory?.Model.Id;
		}

		// Selling applies only when the clicked inventory is the local player's character
		// inventory, and it takes precedence over moving the item to storage.
		if (_jobWindow.Visible && _jobWindow.MiddleUserControl.IsShopMounted() &&
		    GameState.LocalPlayer.Character.Character.CharacterInventoryModel.InventoryId == itemInventoryId)
		{
			// While an item is being dragged, or a drag has just been dropped, the right-click is
			// ignored rather than selling.
			if (CandideExtendedInteractionsHandler.DraggedContent != null ||
			    CandideExtendedInteractionsHandler.JustDroppedDraggedContent)
			{
				return false;
			}

			return ShopManager.TrySellItem(itemInventoryId, args.Index, default);
		}

		if (!secondaryInventoryId.HasValue
		    || !GameState.TryGetActiveInventory(secondaryInventoryId.Value, out var targetInventory)) return false;

		// The moved item goes into the partner inventory; the drop sound plays only when the move
		// succeeds.
		if (!SimpleInventoryManager.AddItemFromSourceAction(args.Inventory, args.Index, targetInventory, default, true))
			return false;
        
        Sound.SoundPlayer.PlayEventOneShot("event:/interface/holder_drop", 1, 1);

		return true;
	}

	public void SetState(JobInventoryStorageState? inventoryStorageState, JobResourceStorageState? resourceStorageState, JobPlayerInventoryState? playerInventoryState)
	{

		// When the storage inventory cannot be found, the control still gets whatever the lookup
		// returned and its slots are refreshed.
		if (inventoryStorageState != null)
		{
			_inventoryStorageGrid.Visible = true;
			GameState.TryGetActiveInventory(inventoryStorageState.InventoryId, out var sharedInventory);
			_inventoryStorageControl.Inventory = sharedInventory;
			_inventoryStorageControl.UpdateSlots();
		}
		else _inventoryStorageGrid.Visible = false;

		// Work orders are read from the shared context, so resource amounts are recomputed
		// whenever the inventories are updated.
		SetWorkOrdersState(JobUiContext.State.OrdersState, resourceStorageState);

		if (playerInventoryState != null)
		{
			_playerInventoryGrid.Visible = true;
			GameState.TryGetActiveInventory(playerInventoryState.InventoryId, out var playerInventory);
			PlayerInventoryControl.Inventory = playerInventory;
			PlayerInventoryControl.UpdateSlots();

			// Focus is requested only on the first time the player inventory is shown, so later
			// refreshes do not take focus away from elsewhere.
			if (!_initialized)
			{
				_initialized = true;
				PlayerInventoryControl.RequestFocus();
			}

		}
		else _playerInventoryGrid.Visible = false;
	}

	/// <summary>
	/// A null resource state hides the resource section and leaves its last amounts in place.
	/// </summary>
	public void SetWorkOrdersState(JobOrdersState? ordersState, JobResourceStorageState? resourceStorageState)
	{
		if (resourceStorageState == null)
		{
			_resourceGrid.Visible = false;
			return;
		}
		_resourceGrid.Visible = true;
		// A fresh aggregate is built on each call, so reserved amounts are subtracted once and do
		// not build up across calls.
		var available = new Shared.Models.Construction.ConstructionMaterialsAggregate();
		available.AddMaterialAmounts(resourceStorageState.AvailableResources);
		// With no orders state or no reservation, stored amounts are shown as they are; for
		// example, 10 lumber stored with 4 reserved shows 6.
		var reserved = ordersState?.GetReservedResourceAggregate();
		if (reserved != null)
		{
			foreach (var m in reserved.MaterialAmounts)
			{
				available.AddMaterialAmount(m.Key, -m.Value);
			}
		}
		_resourceDisplayControl.AvailableResources = available;
	}
}
