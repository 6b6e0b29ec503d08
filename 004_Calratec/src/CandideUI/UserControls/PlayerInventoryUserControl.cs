/*
 * Shows the local player's main inventory in six columns, a one-column trash inventory and an
 * optional crafting toggle. Right-click handlers route items and coins to other places. On mount
 * it binds the main and trash inventories from GameState's active inventories. If main, trash or
 * equipment is missing, it requests the character inventory from the server, then re-checks all
 * three before binding. The outcome is reported through OnPlayerInventoryFetched, OnInventoryError
 * or an error message in the inventory control. While mounted it listens to InventoriesChanged and
 * refreshes whichever of its two inventories changed.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.PlayerCharacters;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Spells;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.ProximityWindows;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Windows;
using ObteRa.Models;
using FontStashSharp.RichText;
using Shared.Data;
using Shared.Text;
using Calratec.CalratecUI.UserControls;

namespace Calratec.CandideUI.UserControls
{
	public class PlayerInventoryUserControl : CandidePanel
	{
		/// <summary>
		/// All three events are raised with a null sender.
		/// </summary>
		public event EventHandler OnInventoryError;
		public event EventHandler<Guid> OnPlayerInventoryFetched;
		public event EventHandler OnCraftingBtnClicked;

		private readonly EquipmentControl _equipmentControl;
		private readonly InventoryControl _otherInventoryControl;
		private readonly bool _allowUsingItems;

		public readonly InventoryControl InventoryControl;
		public SimpleInventory Inventory
		{
			get => InventoryControl.Inventory;
			set => InventoryControl.Inventory = value;
		}

		private readonly InventoryControl _trashInventoryControl;

		public SimpleInventory TrashInventory
		{
			get => _trashInventoryControl.Inventory;
			set => _trashInventoryControl.Inventory = value;
		}

		private GetResponseHandler _getCharacterInventoryHandle;

		/// <summary>
		/// When otherInventoryControl is given, it is the only transfer target for right-clicks.
		/// Otherwise the visible secondary inventory window is used, then the item processing
		/// window.
		/// </summary>
		public PlayerInventoryUserControl(bool showCrafting, bool allowUsingItems, EquipmentControl equipmentControl, InventoryControl otherInventoryControl = null)
		{
			_allowUsingItems = allowUsingItems;
			_equipmentControl = equipmentControl;
			_otherInventoryControl = otherInventoryControl;

			InventoryControl = new InventoryControl(true, true)
			{
				ColumnCount = 6,
				OnMouseRightClickFunc = OnMouseRightClickFunc,
				OnMouseSpecialClickFunc = args => CandideExtendedInteractionsHandler.InventoryItemSpecialHandler.SpecialAction(args.Slot),
				Money_OnMouseRightClickFunc = OnMoneyRightClickFunc,
				Money_OnMouseSpecialClickFunc = args => CandideExtendedInteractionsHandler.MoneySpecialInteractionsHandler.SpecialAction(args.Slot),
			};

			// The trash control's right-click moves an item back into the local player's
			// inventory.
			_trashInventoryControl = new InventoryControl(false, true)
			{
				ColumnCount = 1,
				VerticalAlignment = VerticalAlignment.Bottom,
				Margin = new CandideThickness(30, 0, 0, 1),
				OnMouseRightClickFunc = Trash_OnMouseRightClickFunc,
			};

			CandideIconButton craftingBtn = new CandideIconButton("book:brown", IconFlag.Tile)
			{
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Bottom,
				Margin = new CandideThickness(1, 0, 0, 2),
				Visible = showCrafting,
				OnClickAction = () =>
				{
					OnCraftingBtnClicked?.Invoke(null, EventArgs.Empty);
				},
				GetTooltipContent = () =>
				[
					new CandideTextLabel()
                    {
						StringId = (StringId)"Ui_ToggleCraftingWindowTooltip"
					}
				],
				GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left
			};

			// The button's Visible flag also follows showCrafting, but it is only added as a child
			// when crafting is shown.
			if (showCrafting) AddChild(craftingBtn);

			AddChild(_trashInventoryControl);
			AddChild(InventoryControl);
		}

		protected override void OnMount()
		{
			base.OnMount();
			// Unsubscribed in OnDismount, so each mount adds exactly one subscription.
			SimpleInventoryController.InventoriesChanged += OnInventoryChanged;
			bool dataIsMissing = false;

			if (GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.TrashId, out var trashInventory))
            {
				_trashInventoryControl.Inventory = trashInventory;
			}
			else
            {
				dataIsMissing = true;
			}

			if (GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.InventoryId, out var inventory))
			{
				InventoryControl.Inventory = inventory;
				// When the inventory is already active, the fetched event fires immediately
				// without a server request.
				OnPlayerInventoryFetched?.Invoke(null, inventory.Model.Id);
			}
			else
			{
				dataIsMissing = true;
			}

			// The equipment inventory is only checked for presence here and is not bound to any
			// control.
			if (!GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.EquipmentInventoryId, out _))
			{
				dataIsMissing = true;
			}

			// Any single missing inventory triggers a full fetch, even if the others were already
			// bound.
			if (dataIsMissing)
			{
				_getCharacterInventoryHandle?.Remove();
				_getCharacterInventoryHandle = PlayerCharactersService.GetAndListenCharacterInventory(
					new GetCharacterInventoryMessage()
					{
						PlayerCharacterId = GameState.LocalPlayer.EntityId
					},
					response =>
					{
						// GameState is synced first so that the lookups below see the server's
						// inventories.
						PlayerCharacterManager.SyncUpdatePlayerCharacterInventory(response);

						// All three lookups must succeed before anything is bound. Each failure
						// posts a chat error, raises OnInventoryError and stops.
						if (!GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.InventoryId, out var fetchedInventory))
						{
							ChatLogManager.SendLocalChatMessage("Error fetching character inventory", ChatMessageType.Error);
							OnInventoryError?.Invoke(null, EventArgs.Empty);
							return;
						}

						if (!GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.TrashId, out var fetchedTrashInventory))
						{
							ChatLogManager.SendLocalChatMessage("Error fetching trash inventory", ChatMessageType.Error);
							OnInventoryError?.Invoke(null, EventArgs.Empty);
							return;
						}

						if (!GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.EquipmentInventoryId, out var fetchedEquipmentInventory))
						{
							ChatLogManager.SendLocalChatMessage("Error fetching equipment inventory", ChatMessageType.Error);
							OnInventoryError?.Invoke(null, EventArgs.Empty);
							return;
						}

						InventoryControl.Inventory = fetchedInventory;
						_trashInventoryControl.Inventory = fetchedTrashInventory;
						OnPlayerInventoryFetched?.Invoke(null, fetchedInventory.Model.Id);
					},
					OnError,
					3);
			}
		}

		protected override void OnDismount()
		{
			// The fetch handle is removed first so a late response cannot rebind inventories after
			// dismount.
			_getCharacterInventoryHandle?.Remove();
			_getCharacterInventoryHandle = null;
			InventoryControl.ResetErrorMessage();
			_trashInventoryControl.ResetErrorMessage();
			// Clears highlights left on the main inventory so they do not persist into the next
			// mount.
			InventoryControl.Inventory?.HighlightedIndices.Clear();
			SimpleInventoryController.InventoriesChanged -= OnInventoryChanged;
			base.OnDismount();
		}

		/// <summary>
		/// Events for other inventory ids are ignored.
		/// </summary>
		private void OnInventoryChanged(GameStateActiveInventoriesArgs args)
		{
			if (InventoryControl.Inventory != null && args.InventoryId == InventoryControl.Inventory.Model.Id)
			{
				if (args.Inventory == null)
				{
					WarningHelper.Warning("Unexpected null Inventory");
					OnInventoryError?.Invoke(null, EventArgs.Empty);
					// This return also skips the trash check for the same event.
					return;
				}

				InventoryControl.UpdateSlots();
			}

			if (_trashInventoryControl.Inventory != null && args.InventoryId == _trashInventoryControl.Inventory.Model.Id)
			{
				if (args.Inventory == null)
				{
					WarningHelper.Warning("Unexpected null trash Inventory");
					OnInventoryError?.Invoke(null, EventArgs.Empty);
					return;
				}
				_trashInventoryControl.UpdateSlots();
			}
		}

		/// <summary>
		/// Code 0 is shown as a time-out and code 1 as a general failure. Other codes show nothing.
		/// </summary>
		private void OnError(byte b)
		{
			switch (b)
			{
				case 0:
					InventoryControl.DisplayErrorMessage("Time-out fetching inventory data");
					break;
				case 1:
					InventoryControl.DisplayErrorMessage("Something went wrong fetching the inventory data");
					break;
			}
		}

		/// <summary>
		/// Returning true marks the click as handled. A failed move or a missing local inventory
		/// returns false.
		/// </summary>
		private bool Trash_OnMouseRightClickFunc(InventoryControlOnMouseRightClickArgs args)
        {
			if (args.ItemInstance == null) return false;

			if (GameState.TryGetLocalPlayerInventory(out var localPlayerInventory))
			{
				if (SimpleInventoryManager.AddItemFromSourceAction(args.Inventory, args.Index, localPlayerInventory))
				{
					SoundPlayer.PlayEventOneShot("event:/interface/holder_drop");
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Moves the clicked coin slot's value into the target inventory. The target is the other
		/// inventory control's inventory, or else the visible secondary or item processing window's
		/// inventory.
		/// </summary>
		private bool OnMoneyRightClickFunc(InventoryControlMoney_OnMouseRightClickArgs arg)
		{
			Guid primaryInventoryId = arg.Inventory.Model.Id;
			Guid? secondaryInventoryId = null;

			if (_otherInventoryControl != null)
			{
				secondaryInventoryId = _otherInventoryControl.Inventory?.Model.Id;
			}
			else
			{
				if (PlayerUi.SecondaryInventoryWindow is { Visible: true })
				{
					secondaryInventoryId = PlayerUi.SecondaryInventoryWindow.InventoryId;
				}
				else if (PlayerUi.ItemProcessingWindow is { Visible: true })
				{
					secondaryInventoryId = PlayerUi.ItemProcessingWindow.StorageInventoryId;
				}
			}

			if (secondaryInventoryId == null)
				return false;

			if (!GameState.TryGetActiveInventory(secondaryInventoryId.Value, out var targetInventory))
			{
				WarningHelper.Warning($"{nameof(CandideInventorySlot)}: Couldn't find secondary inventory in the active inventories");
				return false;
			}

			if (targetInventory.Model.IsLootOnly)
				return false;

			string coinItemId = MoneyHelper.GetCoinItemId(arg.Slot.CoinType);
			// The target slot is the first slot already holding that coin item, or else the first
			// empty slot.
			int targetSlotIndex = targetInventory.Model.FindFirstSlotIndexWithBaseId(coinItemId).Index;

			if (targetSlotIndex == -1)
			{
				targetSlotIndex = targetInventory.Model.FindFirstEmptySlotIndex();
			}

			// Without a free or matching slot, the move goes ahead only if the target inventory
			// tracks money. In that case the index stays -1.
			if (targetSlotIndex == -1 && !targetInventory.Model.Money.HasValue)
			{
				return false;
			}

			if (true ==
			SimpleInventoryManager.MoneySwapAction(primaryInventoryId, arg.Slot.ValueForCoin, arg.Slot.CoinType, targetInventory.Model.Id, targetSlotIndex))
			{
				SoundPlayer.PlayEventOneShot("event:/interface/holder_drop");
				(arg.Slot.Parent?.Parent as MoneyDisplay)?.SetMoney(arg.Inventory.Model.Money!.Value);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Precedence is transfer to a secondary inventory, then the gift window, then equipping,
		/// then using. A failed transfer, or a loot-only target, falls through to the next option.
		/// </summary>
		private bool OnMouseRightClickFunc(InventoryControlOnMouseRightClickArgs args)
		{
			if (args.ItemInstance == null) return false;
			Guid primaryInventoryId = args.Inventory.Model.Id;

			Guid? secondaryInventoryId = null;

			if (_otherInventoryControl != null)
			{
				secondaryInventoryId = _otherInventoryControl.Inventory?.Model.Id;
			}
			else
			{
				if (PlayerUi.SecondaryInventoryWindow is { Visible: true })
				{
					secondaryInventoryId = PlayerUi.SecondaryInventoryWindow.InventoryId;
				}
				else if (PlayerUi.ItemProcessingWindow is { Visible: true })
				{
					secondaryInventoryId = PlayerUi.ItemProcessingWindow.StorageInventoryId;
				}
			}

			if (secondaryInventoryId != null)
			{
				if (!GameState.TryGetActiveInventory(secondaryInventoryId.Value, out var targetInventory))
				{
					WarningHelper.Warning($"{nameof(CandideInventorySlot)}: Couldn't find secondary inventory in the active inventories");
					return false;
				}

				if (targetInventory.Model.IsLootOnly == false)
				{
					if (SimpleInventoryManager.AddItemFromSourceAction(args.Inventory, args.Index, targetInventory))
					{
						SoundPlayer.PlayEventOneShot("event:/interface/holder_drop");
						return true;
					}
				}
			}

			// While the gift window is visible, the click is always consumed here and never
			// reaches equip or use.
			if (PlayerUi.GiftWindow is { Visible: true })
			{
				if (PlayerUi.GiftWindow.GiftSlot.ItemInstance != null &&
					PlayerUi.GiftWindow.GiftSlot.ItemInstance.Id == args.ItemInstance.Id)
				{
					if (PlayerUi.GiftWindow.GiftSlot.Amount is not int currentGiftAmount)
						return false;

					// For example, with a stack of 5, a gift amount of 3 becomes 4. At 4, since 5
					// < 5 fails, null is passed instead of a count.
					if (currentGiftAmount + 1 < args.ItemInstance.StackCount)
					{
						PlayerUi.GiftWindow.GiftSlot.SetCommittedGift(primaryInventoryId, args.ItemInstance, currentGiftAmount + 1);
					}
					else
					{
						PlayerUi.GiftWindow.GiftSlot.SetCommittedGift(primaryInventoryId, args.ItemInstance, null);
					}
				}
				else
				{
					PlayerUi.GiftWindow.GiftSlot.SetCommittedGift(primaryInventoryId, args.ItemInstance, 1);
				}

				return true;
			}

			if (_equipmentControl != null && args.ItemInstance.Data.Equippable != null)
			{
				// A null equipment inventory stops handling entirely. A failed TryEquip falls
				// through to using the item.
				if (_equipmentControl.Inventory != null)
				{
					if (EquipmentManager.TryEquip(primaryInventoryId, args.Index, _equipmentControl.Inventory.Model.Id))
					{
						Globals.Game.ClientEventBusManager.SendEvent("ui-inventory-item-quick-equip", string.Empty, true);
						return true;
					}
				}
				else
				{
					WarningHelper.Warning($"{nameof(CandideInventorySlot)}: EquipmentWindow's inventory was null");
					return false;
				}
			}

			if (_allowUsingItems)
			{
				if (ItemInstanceManager.TryUseItem(args.ItemInstance))
				{
					var spellData = SpellDataBase.GetSpellOrNull(args.ItemInstance.Data.Usable.SpellId);

					// The pickup sound plays when the spell is missing, its cast sound is empty,
					// or CastSoundEffects is non-null.
					if (spellData == null || string.IsNullOrEmpty(spellData.CastSoundEffect) || spellData.CastSoundEffects != null)
					{
						SoundPlayer.PlayEventOneShot("event:/interface/holder_pickup");
					}

					Globals.Game.ClientEventBusManager.SendEvent("ui-inventory-item-quick-use", string.Empty, true);
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Only the main inventory's slots are invalidated, not the trash inventory's.
		/// </summary>
		public void InvalidateSlots()
        {
			InventoryControl.InvalidateSlots();
        }
    }
}
