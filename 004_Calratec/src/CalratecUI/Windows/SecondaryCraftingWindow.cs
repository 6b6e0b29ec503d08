/*
 * A proximity window for crafting at one or more stations. A centred row of station icons and one
 * name label per station sit above an InventoryCraftingControl built with the same station ids. On
 * show it subscribes to inventory changes and supplies the local player's inventory. It takes that
 * inventory from the active inventories when present; otherwise it requests it from
 * PlayerCharactersService and uses it after the response is synced. On close it unsubscribes and
 * removes any pending request handle.
 */
using Calratec.CandideUI.Components;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.ProximityWindows;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Network;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.Models;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Text;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.Windows;

public class SecondaryCraftingWindow : ProximityExtendedWindow
{
	private readonly InventoryCraftingControl _control;
	/// <summary>
	/// Handle of the outstanding inventory request. It is removed before a new request and on
	/// close, so at most one is live.
	/// </summary>
	private GetResponseHandler? _getCharacterInventoryHandle;

	public SecondaryCraftingWindow(string[] craftingStations) : base(WindowGraphics.Standard)
	{
		var carousel = new CandideVerticalStackPanel();

		var panel = new CalratecHorizontalStackPanel
		{
			HorizontalAlignment = HorizontalAlignment.Center
		};
		var wrapperPanelForCentering = new CandidePanel
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
		};
		wrapperPanelForCentering.AddChild(panel, false);
		carousel.AddChild(wrapperPanelForCentering, false);

		// Each station adds one icon to the row and one name label under it. Example: two stations
		// give two icons side by side, then two stacked labels, then the crafting control.
		foreach (var craftingStationTypeId in craftingStations)
		{
			var stationData = CraftingStationDataBase.GetCraftingStationOrMissing(craftingStationTypeId);
			
			panel.AddChild(new CandideIcon(IconFlag.Black)
			{
				Icon = stationData.IconId,
			}, false);
			
			carousel.AddChild(new CandideTextLabel
			{
				Text = stationData.Name.GetTranslation(),
				HorizontalAlignment = HorizontalAlignment.Stretch,
				TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center
			}, false);
		}
		
		_control = new InventoryCraftingControl("SecondaryCraftingWindow", craftingStations)
		{
			Margin = new CandideThickness(0, 12, 0, 0)
		};
		carousel.AddChild(_control, false);
		
		SetChild(carousel);
	}
	
	public SimpleInventory? Inventory
	{
		get => _control.Inventory;
		set => _control.Inventory = value;
	}

	protected override void OnWindowClosed()
	{
		SimpleInventoryController.InventoriesChanged -= OnInventoryChanged;

		_getCharacterInventoryHandle?.Remove();
		_getCharacterInventoryHandle = null;
	}

	protected override void OnWindowShown()
	{
		SimpleInventoryController.InventoriesChanged += OnInventoryChanged;
		
		// If the inventory is already active, it is used directly and no request is sent.
		if (GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.InventoryId, out var inventory))
		{
			Inventory = inventory;
			return;
		}
		
		_getCharacterInventoryHandle?.Remove();
		_getCharacterInventoryHandle = PlayerCharactersService.GetAndListenCharacterInventory(
			new GetCharacterInventoryMessage
			{
				PlayerCharacterId = GameState.LocalPlayer.EntityId
			},
			response =>
			{
				PlayerCharacterManager.SyncUpdatePlayerCharacterInventory(response);

				// The inventory is looked up again after the sync. If it is still absent, an error
				// goes to local chat and the window closes.
				if (!GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.InventoryId, out var inventory))
				{
					ChatLogManager.SendLocalChatMessage("Error fetching character inventory", ChatMessageType.Error);
					Close();
					return;
				}
				
				Inventory = inventory;
			},
			OnError);
	}

	/// <summary>
	/// Only logs a warning, so the window stays open without an inventory.
	/// </summary>
	private void OnError(byte _)
	{
		WarningHelper.Warning("Error getting inventory SecondaryCraftingWindow");
	}
	
	private void OnInventoryChanged(GameStateActiveInventoriesArgs args)
	{
		// Ignores changes to other inventories. A null inventory under the shown id closes the
		// window instead of refreshing the control.
		if (Inventory != null && args.InventoryId == Inventory.Model.Id)
		{
			if (args.Inventory == null)
			{
				WarningHelper.Warning("Unexpected null Inventory");
				Close();
				return;
			}

			_control.OnInventoryChanged();
		}
	}
}
