/*
 * Shows a prompt window for giving one item to a citizen, with a single gift slot and a give
 * button. Pressing the button finds the committed item's slot index in its source inventory and
 * sends a gift request. The response or error callback then reports a result to the owner and
 * closes the window. If the window closes without a request having been sent, OnWindowClosed
 * reports Error instead. Each frame, Update highlights the gift item in the local player's
 * inventory and empties the gift slot once the item is no longer there.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Dialogue;
using Calratec.CalratecUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.UserControls;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Inventories;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Shared.Models.Items;
using Shared.Text;
using System;
using System.Linq;
using Shared.Models.Citizens;
using Calratec.GameModels;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Shared.Models.Quests;
using Calratec.Graphics;
using Calratec.Sound;
using FontStashSharp.RichText;
using ObteRa.MessageModels.Citizens;

namespace Calratec.CandideUI.Windows
{
	public class CitizenGiftWindow : CalratecExtendedWindow
	{
		/// <summary>
		/// Receives the outcome of the gift. It is invoked by the response callback, by the error
		/// callback, or by OnWindowClosed when no request was sent.
		/// </summary>
		private readonly Action<CitizenGiftResult> _onCloseAction;
		public readonly ItemGiftSlot GiftSlot;
		/// <summary>
		/// Set once the request is sent, so the Close() calls inside the callbacks do not make
		/// OnWindowClosed report a second, Error result.
		/// </summary>
		private bool _callbackDone;
		private readonly Guid _citizenId;
		/// <summary>
		/// Non-null from the moment a request is sent; OnClickGiveAction uses it to refuse further
		/// clicks.
		/// </summary>
		private Multiplayer.Network.GetResponseHandler _responseHandler;

		public CitizenGiftWindow(GameModels.Models.Citizens.Citizen citizen, Action<CitizenGiftResult> onCloseAction)
			: base(WindowGraphics.Standard)
		{
			_onCloseAction = onCloseAction;

			CandidePanel panel = new();
			panel.Padding = new CandideThickness(12);

			_citizenId = citizen.Model.Id;

			CandideVerticalStackPanel vert = new();
			vert.AddChild(new CandideTextLabel()
			{
				Text = StringDefinitions.GetFormatString("Citizens_GiveGift", citizen.Model.Name.GetTranslation()),
				Wrap = true
            });

			GiftSlot = new ItemGiftSlot();
			vert.AddChild(GiftSlot);

            vert.AddChild(new CandideLabelButton(50)
            {
	            StringId = "Citizens_Give", OnClickAction = OnClickGiveAction
            });

            panel.AddChild(vert);
            SetChild(panel);
        }

		protected override void OnWindowClosed()
		{
			base.OnWindowClosed();
			// Covers every close that happens before a request was sent: the user dismissing the
			// window, or a click that fails the checks in OnClickGiveAction.
			if (!_callbackDone) _onCloseAction.Invoke(CitizenGiftResult.Error);
		}

		private void OnClickGiveAction()
		{
			// A second click while a request is pending returns here instead of sending another
			// gift.
			if (_responseHandler != null) return;
			// The request needs a committed inventory, an item, that inventory being active on the
			// client, and the item's slot index inside it. If any of these is missing, the window
			// just closes and reports Error.
			if (GiftSlot?.CommittedInventoryId != null && GiftSlot.ItemInstance != null &&
			    GameState.TryGetActiveInventory(GiftSlot.CommittedInventoryId.Value, out var inventory) &&
			    inventory.Model.TryGetSlotIndex(GiftSlot.ItemInstance.Id, out var index))
			{
				SoundPlayer.PlayEventOneShot("event:/interface/navigate");
				// Set before the request so that the Close() in either callback skips the Error
				// report in OnWindowClosed.
				_callbackDone = true;
				_responseHandler = GameModels.Services.CitizenService.Get_GiveCitizenGift(new GiveCitizenGiftRequest()
				{
					CitizenId = _citizenId,
					RemoveAmount = GiftSlot.Amount ?? GiftSlot.ItemInstance.StackCount,
					SourceInventoryId = GiftSlot.CommittedInventoryId.Value,
					TargetSlotIndex = index
				}, response =>
				{
					SoundPlayer.PlayEventOneShot("event:/citizens/citizen_gift_neutral_sfx");
					_onCloseAction.Invoke(response.Result);
					Close();
				}, b =>
				{
					DorleZa.Shared.Helpers.WarningHelper.Warning("Received error from Get_GiveCitizenGift");
					_onCloseAction.Invoke(CitizenGiftResult.Error);
					Close();
				});
			}
			else Close();
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			if (GiftSlot != null && GiftSlot.CommittedInventoryId != null && GiftSlot.ItemInstance != null)
			{
				// Highlighting only applies when the gift comes from the local character's own
				// inventory; other source inventories are left alone.
				if (GiftSlot.CommittedInventoryId.Value == GameState.LocalPlayer.Character.Character.CharacterInventoryModel.InventoryId)
				{
					if (!GameState.TryGetLocalPlayerInventory(out var inventory)) return;


					bool found = false;
					// Linear scan for the slot holding the same item id; the first match becomes
					// the inventory's immediate highlight for this frame.
					for (var i = 0; i < inventory.Model.InventorySlots.Length; i++)
					{
						var slot = inventory.Model.InventorySlots[i];
						if (slot != null && slot.Id == GiftSlot.ItemInstance.Id)
						{
							inventory.UiImmediateHighlightIndex = i;
							found = true;
							break;
						}
					}

					// The item left the inventory, for example by being moved or used, so the gift
					// slot is cleared and a stale item is never sent.
					if (!found)
					{
						GiftSlot.SetCommittedGift(null);
					}
				}
			}
		}
	}
}
