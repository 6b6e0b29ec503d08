/*
 * A proximity window that shows one inventory, selected by id. Setting InventoryId starts the
 * load. If the inventory is already in the local active inventories it is used directly; otherwise
 * it is requested from the server with a subscription to updates. The response registers the
 * inventory, sets the title and, unless ManualGraphics is set, swaps the background for larger
 * slot counts. While the window is shown it listens to the shared InventoriesChanged event and
 * refreshes slots and title for its own inventory. Closing unsubscribes, sends a stop-listening
 * message, clears the control and cancels any pending request. Right-clicking an item moves it
 * into the local player's inventory.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Helpers;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Network;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Inventories;
using Calratec.CandideUI.Windows;
using Calratec.Sound;
using ObteRa.MessageModels;
using ObteRa;
using Shared.Models.Items;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.ProximityWindows;

/// <summary>
/// An inner panel holds a drag anchor strip and a vertical stack. The stack holds a title row, then
/// a grid with the slot control above a quick actions row.
/// </summary>
public class InventoryWindow : CustomGraphicsProximityExtendedWindow
{
	protected readonly CandideGrid InventoryStackPanel;

	protected readonly CandideWindowAnchorDrag Anchor;

	private readonly CandideIconButton _renameBtn;

	protected readonly TranslationCenteredTextLayout Title;

	private bool _canRenameInventory;
	/// <summary>
	/// Visibility of the rename button is recomputed only when this property is set: it shows only
	/// when renaming is allowed and controller input is off.
	/// </summary>
	public bool CanRenameInventory
	{
		get => _canRenameInventory;
		set
		{
			_canRenameInventory = value;
			_renameBtn.Visible = _canRenameInventory && !CandideUiSystem.ControllerEnabled;
		}
	}

	private readonly InventoryControl _inventoryControl;
	public SimpleInventory? Inventory => _inventoryControl.Inventory;

	/// <summary>
	/// Is false while a server fetch is in flight. It becomes true on success, on error, on a cache
	/// hit and on close.
	/// </summary>
	public bool FetchInventoryDone { get; private set; }

	private GetResponseHandler? _getCharacterInventoryHandle;

	private readonly InventoryQuickActionsPanel _quickActionsPanel;

	private Guid? _inventoryId;
	/// <summary>
	/// Setting the same id again does nothing; any different value, including null, runs
	/// InvalidateInventoryId.
	/// </summary>
	public Guid? InventoryId
	{
		get => _inventoryId;
		set
		{
			if (_inventoryId.Equals(value))
			{
				return; // no need for updates
			}

			_inventoryId = value;
			InvalidateInventoryId();
		}
	}

	/// <summary>
	/// When true, a fetch response leaves the current background alone instead of choosing one by
	/// slot count.
	/// </summary>
	protected bool ManualGraphics;

	public InventoryWindow(int columnCount) : base(new CustomBackgroundArgs
	{
		SpriteSheet = Content.SpriteSheet("media/interface/new_ui_parts/ui_chest"),
		TopLeftPixelOffset = new(1, 1),
		BottomRightPixelOffset = new(1, 2)
	})
	{
		var innerPanel = new CandidePanel()
		{
			VerticalAlignment    = VerticalAlignment.Stretch,
			HorizontalAlignment  = HorizontalAlignment.Stretch,
		};
		// The drag strip covers the 164-pixel title area offset by 5 pixels; its width of 164 + 5
		// + 5 = 174 includes both side insets.
		Anchor = new CandideWindowAnchorDrag(this, new Rectangle(5, 5, 164, 12))
		{
			Width  = 164 + 5 + 5,
			Height = 18,
		};

		// A right click moves an item to the player; a special click is forwarded to the extended
		// interactions handler with the clicked slot.
		_inventoryControl = new InventoryControl()
		{
			ColumnCount = columnCount,
			OnMouseRightClickFunc = OnMouseRightClickFunc,
			OnMouseSpecialClickFunc = args => CandideExtendedInteractionsHandler.InventoryItemSpecialHandler.SpecialAction(args.Slot),
		};

		var verticalStackpanel = new CandideVerticalStackPanel()
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Stretch,
		};

		// The title box is 164 pixels wide and scaled to 0.8 around its centre, so it shrinks in
		// place.
		Title = new TranslationCenteredTextLayout(new Point(164, 20))
		{
			Left_Pixels = 5,
			Top_Pixels = 1,
			TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			TextStyle = CandideTextStyle.MainOutline,
			TransformScale = new(0.8f),
			TransformOrigin = new(0.5f)
		};

		_renameBtn = new CandideIconButton("ui:edit", IconFlag.None)
		{
			OnClickAction = OnClick_RenameChest,
			HorizontalAlignment = HorizontalAlignment.Left,
			VerticalAlignment = VerticalAlignment.Top,
			Padding = CandideThickness.Zero,
			Visible = false
		};

		CandidePanel titlePanel = new();
		titlePanel.AddChild(_renameBtn);
		titlePanel.AddChild(Title);
		verticalStackpanel.AddChild(titlePanel);

		// The grid has two rows: the slot control fills the remaining height, and the quick
		// actions row takes its natural height beneath it.
		InventoryStackPanel = new CandideGrid()
		{
			Padding = new(11, 15, 0, 0),
			VerticalAlignment = VerticalAlignment.Stretch,
			RowsProportions =
			{
				Proportion.Fill,
				Proportion.Auto,
			},
			ColumnsProportions =
			{
				Proportion.Fill,
			},
		};

		// Visible but disabled at first. It is notified through OnInventoryUpdated whenever the id
		// changes and whenever a fetch succeeds or fails.
		_quickActionsPanel = new InventoryQuickActionsPanel(_inventoryControl)
		{
			GridRow = 1,
			Visible = true,
			Enabled = false
		};

		InventoryStackPanel.AddChild(_inventoryControl);
		InventoryStackPanel.AddChild(_quickActionsPanel);
		verticalStackpanel.AddChild(InventoryStackPanel);
		innerPanel.AddChild(Anchor);
		innerPanel.AddChild(verticalStackpanel);

		this.SetChild(innerPanel);
	}

	/// <summary>
	/// Called when an item is right clicked
	/// </summary>
	/// <returns>Boolean determining whether a drop should be canceled or not.</returns>
	internal static bool OnMouseRightClickFunc(InventoryControlOnMouseRightClickArgs args)
	{
		// An empty slot, or no local player inventory, returns false and moves nothing.
		if (args.ItemInstance is null) return false;

		// Try add to own inventory first
		if (!GameState.TryGetLocalPlayerInventory(out var playerInventory)) return false;
		SimpleInventory? playerEquipmentInventory;
		GameState.TryGetLocalPlayerEquipmentInventory(out playerEquipmentInventory);
		// The equipment inventory is passed only for items with MaxStackSize above 1, otherwise
		// null. It can also be null when the lookup on the previous line fails, because that
		// result is ignored.
		if (SimpleInventoryManager.AddItemFromSourceAction(args.Inventory, args.Index, playerInventory, args.ItemInstance.Data.MaxStackSize > 1 ? playerEquipmentInventory : null))
		{
			// Plays only after a successful move: coin items get the coin sound, all other items
			// the generic drop sound.
			SoundPlayer.PlayEventOneShot(args.ItemInstance.Data.Flags.HasFlag(ItemFlag.Coin) ? "event:/items/coin_pickup" : "event:/interface/holder_drop", 1.0f, 1.0f);
			return true;
		}

		return false;
	}

	protected override void OnWindowClosed()
	{
		// Drop the dragged holder instance if it comes from this inventory?
		if (InventoryId.HasValue)
		{
			// The drag is cleared only when the dragged item belongs to this window's inventory,
			// so a drag started from another inventory survives this close.
			if (CandideExtendedInteractionsHandler.DraggedContent is CalratecUI.Components.Holder.ItemCalratecDraggableHolderContent itemHolder)
			{
				if (itemHolder.ItemInstance?.InventoryId == InventoryId)
				{
					CandideExtendedInteractionsHandler.ResetDraggedContent();
				}
			}
		}
		_inventoryControl.ResetErrorMessage();
		// Unsubscribing before the inventory is cleared means no change event can refresh a
		// control whose inventory is null.
		SimpleInventoryController.InventoriesChanged -= OnInventoryChanged;

		// stop listening?
		if (_inventoryControl.Inventory != null)
		{
			// The stop-listening message uses the loaded model's id, so it is sent only when a
			// load had completed.
			SimpleInventoryService.SendStopListeningOnSimpleInventory(new StopListeningOnSimpleInventoryMessage
			{
				InventoryId = _inventoryControl.Inventory.Model.Id
			});
		}
		_inventoryControl.Inventory = null;

		// Removing the pending handle means a late response cannot refill the closed window.
		// FetchInventoryDone reads true after close even if the fetch never finished.
		_getCharacterInventoryHandle?.Remove();
		_getCharacterInventoryHandle = null;
		FetchInventoryDone = true;
	}

	protected override void OnWindowShown()
	{
		// Each show adds one handler and each close removes one.
		SimpleInventoryController.InventoriesChanged += OnInventoryChanged;
	}

	private void InvalidateInventoryId()
	{
		// Quick actions are notified first, even when the new id is null.
		_quickActionsPanel.OnInventoryUpdated();

		// A null id logs a warning and leaves any currently loaded inventory in the control.
		if (!InventoryId.HasValue)
		{
			WarningHelper.Warning($"No inventory id was set for the inventory window");
			return;
		}

		// On a cache hit, any earlier request is cancelled so its response cannot overwrite the
		// inventory chosen here.
		if (GameState.ActiveInventories.TryGetValue(InventoryId.Value, out var inventory))
		{
			_getCharacterInventoryHandle?.Remove();
			_getCharacterInventoryHandle = null;
			FetchInventoryDone = true;
			_inventoryControl.Inventory = inventory;
			return;
		}

		FetchInventoryDone = false;
		_getCharacterInventoryHandle?.Remove();
		// The previous handle is removed before a new request is stored, so at most one request
		// stays registered through this field.
		_getCharacterInventoryHandle = SimpleInventoryService.GetAndListenOnSimpleInventory(new GetSimpleInventoryMessage()
		{
			InventoryId = InventoryId.Value,
		}, response => 
		{
			if (!ManualGraphics)
			{
				// The background is chosen by slot count: 21–30 slots use the medium sheet, 31 or
				// more the large one, and 20 or fewer keep the constructor's default. For example,
				// 24 slots select the medium sheet.
				var slotCount = response.Model.InventorySlots.Length;
				if (slotCount > 20 && slotCount <= 30) { SetArgs(new CustomBackgroundArgs
					{
					    SpriteSheet = Content.SpriteSheet("media/interface/new_ui_parts/ui_chest_medium"),
					    TopLeftPixelOffset = new(1, 1),
					    BottomRightPixelOffset = new(1, 2)
				    }); }
				else if(slotCount > 30) { SetArgs(new CustomBackgroundArgs
					{
					    SpriteSheet = Content.SpriteSheet("media/interface/new_ui_parts/ui_chest_large"),
					    TopLeftPixelOffset = new(1, 1),
					    BottomRightPixelOffset = new(1, 2)
				    }); }
			}

			// Registers the response model as an active inventory and displays the returned
			// instance; later change events are matched to it by model id.
			_inventoryControl.Inventory = SimpleInventoryController.SyncRegisterActiveInventory(response.Model);
			// we need to sync the total state
			SetName(response.Model.Name);
			FetchInventoryDone = true;
			_quickActionsPanel.OnInventoryUpdated();
		},
		OnError, 3f);

		// The error path still marks the fetch done and refreshes quick actions. Codes 0 and 1
		// close the window; any other code leaves it open with no inventory loaded.
		void OnError(byte errorCode)
		{
			FetchInventoryDone = true;
			_quickActionsPanel.OnInventoryUpdated();
			switch (errorCode)
			{
				case 0: // no permission
					this.Close();
					// no error message, no permission
					return;
				case 1: // error loading inventory
					this.Close();
					return;
			}
		}
	}

	private void OnInventoryChanged(GameStateActiveInventoriesArgs args)
	{
		// Events for other inventories, and events that arrive before anything is loaded, are
		// ignored.
		if (_inventoryControl.Inventory != null && args.InventoryId == _inventoryControl.Inventory.Model.Id)
		{
			// changed!
			if (args.Inventory is null)
			{
				// no longer active. do we have an error? close it.
				WarningHelper.Warning($"Unexpected null Inventory");
				Close();
				return;
			}

			// A chest that grew while open (a fetch quest's item in a full chest) gets its new slots built.
			if (_inventoryControl.Grid.ChildrenCount != args.Inventory.Model.InventorySlots.Length) _inventoryControl.InvalidateSlots();
			// notify inventory control
			_inventoryControl.UpdateSlots();
			// The title is refreshed on every change to this inventory, so a new name shows up
			// after the initial load.
			SetName(args.Inventory.Model.Name);
		}
	}
	/// <summary>
	/// Passes controller navigation to the base class unchanged.
	/// </summary>
	public override bool OnControllerNavigation(ControllerNavigation navigation)
	{
		return base.OnControllerNavigation(navigation);
	}

	private void OnClick_RenameChest()
	{
		// Without a desktop or a loaded inventory, no modal is shown.
		if (Desktop is null || this.Inventory is null) return;
		var inventoryName = this.Inventory.Model.Name;
		// The current name is read now. The modal's text box is pre-filled through
		// GetInventoryName, gets focus and has its cursor placed after the last character.
		CandideModalWindow.ShowCustomModal(Desktop, (window, panel) =>
		{  
			var nameField = new CandideTextInputBox
			{
				Text                = InventoryNameHelper.GetInventoryName(inventoryName),
				Background          = Color.Black,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Padding             = new(4, 2),
				Margin              = new(0, 4),
				MaxLength           = 20,
			};
			nameField.Focus();
			nameField.CursorPosition = nameField.Text.Length;
			panel.AddChild(nameField);

			// Returns SubmitText as the submit callback; the other two tuple items are null and
			// default.
			return (SubmitText, null, default);

			void SubmitText()
			{
				string newName = nameField.Text;
				// Blank or whitespace-only names are dropped without feedback; MaxLength above
				// caps input at 20 characters.
				if (string.IsNullOrWhiteSpace(newName))
				{
					return;
				}

				// The id is read from the inventory at submit time. This method only sends the
				// message and does not change the title itself.
				var msg = new RenameInventoryMessage
				{
					InventoryId = this.Inventory!.Model.Id,
					NewName = newName,
				};
				SimpleInventoryService.Send_RenameInventory(in msg);
			}
		});
	}
	private void SetName(string name)
	{
		string displayName = InventoryNameHelper.GetInventoryName(name);
		// The title is shown in upper case using the current culture's casing rules.
		this.Title.Text = displayName.ToUpper(CultureInfo.CurrentCulture);
	}
}
