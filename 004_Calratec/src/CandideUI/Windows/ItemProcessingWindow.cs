/*
 * Shows a processing station: an optional storage inventory, a progress bar fed from a supplied
 * function, and an output inventory. Setting either inventory id reloads the controls. Inventories
 * already in GameState.ActiveInventories are used directly; otherwise they are requested from the
 * server with a listening subscription. While the window is shown, InventoriesChanged events
 * refresh the matching control, or close the window if its inventory is reported as null. Closing
 * unsubscribes, sends stop-listening messages for the loaded inventories, clears both controls and
 * removes any pending request handles.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.ProximityWindows;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Network;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Inventories;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Shared.Text;
using System;
using System.Collections.Generic;
using Shared.Models.Items;
using FontStashSharp.RichText;
using Shared.Models.Quests;

namespace Calratec.CandideUI.Windows
{
	public class ItemProcessingWindow : ProximityExtendedWindow
	{
		/// <summary>
		/// Called on every Update; the returned value goes straight into the progress bar.
		/// </summary>
		private readonly Func<float> _getProgress;
		/// <summary>
		/// Handles of pending fetch requests, kept so that a newer request or closing the window
		/// can remove them.
		/// </summary>
		private GetResponseHandler _getStorageInventoryHandle;
		private GetResponseHandler _getOutputInventoryHandle;
		private readonly InventoryControl _storageInventoryControl;
		private readonly InventoryControl _outputInventoryControl;

		private Guid? _storageInventoryId;

		public Guid? StorageInventoryId
		{
			get => _storageInventoryId;
			set
			{
				// Assigning the current value again, including null over null, returns early and
				// does not trigger another lookup or fetch.
				if (_storageInventoryId.Equals(value)) return;
				_storageInventoryId = value;
				InvalidateInventoryId();
			}
		}

		private Guid? _outputInventoryId;

		public Guid? OutputInventoryId
		{
			get => _outputInventoryId;
			set
			{
				if (_outputInventoryId.Equals(value)) return;
				_outputInventoryId = value;
				// Changing the output id also reloads the storage inventory, because
				// InvalidateInventoryId always handles both.
				InvalidateInventoryId();
			}
		}

		private readonly CandideHorizontalProgressBar _progressBar;

		public ItemProcessingWindow(WindowGraphics graphics, Func<float> getProgress) : base(graphics)
		{
			_getProgress = getProgress;
			
			CalratecHorizontalStackPanel container = new CalratecHorizontalStackPanel()
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				Margin = new CandideThickness(0,12)
			};

			CandideVerticalStackPanel vert = new()
			{
				VerticalAlignment = VerticalAlignment.Top,
				Width = 174,
			};

			_storageInventoryControl = new InventoryControl()
			{
				ColumnCount = 6,
				OnMouseRightClickFunc = InventoryWindow.OnMouseRightClickFunc,
				OnMouseSpecialClickFunc = args => CandideExtendedInteractionsHandler.InventoryItemSpecialHandler
					.SpecialAction(args.Slot)			};
			_outputInventoryControl = new InventoryControl()
			{
				ColumnCount = 6,
				OnMouseRightClickFunc = InventoryWindow.OnMouseRightClickFunc,
				OnMouseSpecialClickFunc = args => CandideExtendedInteractionsHandler.InventoryItemSpecialHandler
					.SpecialAction(args.Slot)			};

			CandidePanel panel = new CandidePanel()
			{
				Height = 22,
			};
			panel.AddChild(new CandideWindowAnchorDrag(this, new Rectangle(0, 0, 174, 22)));
			panel.AddChild(new TranslationCenteredTextLayout()
			{
				StringId = "Object_ItemProcessing",
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				TextAlign = TextHorizontalAlignment.Center
			});

			var sep = new CandideHorizontalSeparator()
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Thickness = 1f,
				Margin = new CandideThickness(0, 2)
			};

			_progressBar = new CandideHorizontalProgressBar()
			{
				Width = 32,
				Height = 16,
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Center
			};

			container.AddChild(_storageInventoryControl);
			container.AddChild(new CandideVerticalSeparator()
			{
				VerticalAlignment = VerticalAlignment.Stretch,
				Padding = new CandideThickness(6, 0)
			});
			container.AddChild(_progressBar);
			container.AddChild(new CandideVerticalSeparator()
			{
				VerticalAlignment = VerticalAlignment.Stretch,
				Padding = new CandideThickness(6, 0)
			});
			container.AddChild(_outputInventoryControl);

			vert.AddChild(panel);
			vert.AddChild(sep);
			vert.AddChild(container);

			SetChild(vert);
		}

		protected override void OnWindowClosed()
		{
			_storageInventoryControl.ResetErrorMessage();
			_outputInventoryControl.ResetErrorMessage();

			SimpleInventoryController.InventoriesChanged -= OnInventoryChanged;

			// Stop-listening messages are only sent for inventories that actually loaded; requests
			// still in flight are removed through their handles below.
			if (_storageInventoryControl.Inventory != null)
			{
				SimpleInventoryService.SendStopListeningOnSimpleInventory(new StopListeningOnSimpleInventoryMessage()
				{
					InventoryId = _storageInventoryControl.Inventory.Model.Id
				});
			}

			if (_outputInventoryControl.Inventory != null)
			{
				SimpleInventoryService.SendStopListeningOnSimpleInventory(new StopListeningOnSimpleInventoryMessage()
				{
					InventoryId = _outputInventoryControl.Inventory.Model.Id
				});
			}

			// Cleared only after the messages above, because the inventory ids are read from these
			// controls.
			_storageInventoryControl.Inventory = null;
			_outputInventoryControl.Inventory = null;

			_getStorageInventoryHandle?.Remove();
			_getStorageInventoryHandle = null;
			_getOutputInventoryHandle?.Remove();
			_getOutputInventoryHandle = null;
		}

		protected override void OnWindowShown()
		{
			// Paired with the unsubscribe in OnWindowClosed; without that, a closed window would
			// keep receiving inventory events.
			SimpleInventoryController.InventoriesChanged += OnInventoryChanged;
		}

		private void InvalidateInventoryId()
		{
			// Nothing loads until the output id is known. If the storage id is set first, both
			// inventories load when the output id is set; if it is set afterwards, both are looked
			// up again.
			if (!OutputInventoryId.HasValue)
			{
				return;
			}

			SimpleInventory storageInventory = null; 
			if (StorageInventoryId != null)
			{
				// Cache hit: an inventory already active on the client is shown immediately, with
				// no server request.
				if (GameState.ActiveInventories.TryGetValue(StorageInventoryId.Value, out storageInventory))
				{
					_storageInventoryControl.Inventory = storageInventory;
				}
			}

			if (GameState.ActiveInventories.TryGetValue(OutputInventoryId.Value, out var activeInventory))
			{
				_outputInventoryControl.Inventory = activeInventory;
			}

			// The storage control stays hidden whenever there is no storage id, so the window can
			// run with the output inventory alone.
			_storageInventoryControl.Visible = StorageInventoryId.HasValue;
			// Both inventories were found locally, so no requests are needed.
			if (storageInventory != null && activeInventory != null) return;

			if (storageInventory is null)
            {
                if (StorageInventoryId.HasValue)
                {
                    // Any earlier storage request is removed before replacing it, so its callback
                    // cannot overwrite the control later.
                    _getStorageInventoryHandle?.Remove();
                    _getStorageInventoryHandle = SimpleInventoryService.GetAndListenOnSimpleInventory(new
                        GetSimpleInventoryMessage
                        {
                            InventoryId = StorageInventoryId.Value
                        }, response =>
                    {
                        // The fetched model is passed through SyncRegisterActiveInventory, and the
                        // inventory it returns is what the control displays.
                        _storageInventoryControl.Inventory = SimpleInventoryController.SyncRegisterActiveInventory(response.Model);
                    }, OnError);
                }
			}

			_storageInventoryControl.Visible = StorageInventoryId.HasValue;

			// OutputInventoryId is known to have a value here because of the guard at the top.
			if (activeInventory is null)
			{
				_getOutputInventoryHandle?.Remove();
				_getOutputInventoryHandle = SimpleInventoryService.GetAndListenOnSimpleInventory(new GetSimpleInventoryMessage
				{
					InventoryId = OutputInventoryId.Value
				}, response =>
				{
					_outputInventoryControl.Inventory = SimpleInventoryController.SyncRegisterActiveInventory(response.Model);
				}, OnError);
			}
		}

		private void OnError(byte b)
		{
			// Both fetches report errors here and the message always appears on the output
			// control. Code 0 is a time-out, code 1 a general failure, and any other code shows no
			// message.
			switch (b)
			{
				case 0:
					_outputInventoryControl.DisplayErrorMessage("Time-out fetching inventory data");
					break;
				case 1:
					_outputInventoryControl.DisplayErrorMessage("Something went wrong fetching the inventory data");
					break; ;
			}
		}

		private void OnInventoryChanged(GameStateActiveInventoriesArgs args)
		{
			// A control's Inventory is null until its fetch completes, so events are only matched
			// against inventories that have loaded.
			if (_storageInventoryControl.Inventory != null &&
			    args.InventoryId == _storageInventoryControl.Inventory.Model.Id)
			{
				// A null inventory in the event for a displayed id means it is no longer
				// available, so the window logs a warning and closes instead of showing stale
				// slots.
				if (args.Inventory == null)
				{
					DorleZa.Shared.Helpers.WarningHelper.Warning("ItemProcessingWindow: Unexpected null storage inventory");
					Close();
					return;
				}

				// Only the affected control refreshes its slots; an event for an unrelated
				// inventory matches neither branch and changes nothing.
				_storageInventoryControl.UpdateSlots();
			}

			if (_outputInventoryControl.Inventory != null &&
			    args.InventoryId == _outputInventoryControl.Inventory.Model.Id)
			{
				if (args.Inventory == null)
				{
					DorleZa.Shared.Helpers.WarningHelper.Warning("ItemProcessingWindow: Unexpected null output inventory");
					Close();
					return;
				}

				_outputInventoryControl.UpdateSlots();
			}
		}

		public override void Update(GameTime gameTime)
		{
			// Progress is read before base.Update so the bar shows this frame's value.
			_progressBar.Progress = _getProgress();

			base.Update(gameTime);
		}
	}
}
