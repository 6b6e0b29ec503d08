/*
 * Binds up to four usable inventory items to four D-pad directions, then uses and draws them.
 * Update picks the first held hot key in a fixed order, sets the D-pad sprite frame and, on the
 * press frame, calls CheckHotKeyPress. That method either rebinds the slot from a
 * controller-focused inventory slot or uses a matching stack from the local player's inventory.
 * Draw shows the D-pad near the lower-left corner with each bound item's icon and current count.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.Components.Holder;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.Graphics.Fonts;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Data;
using Shared.Models.Items;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;

namespace Calratec.Input
{
	public static class HotKeyManager
	{
		public static readonly SpriteSheet DPadSprite = Content.SpriteSheet("media/interface/d_pad", 16, 16);
		/// <summary>
		/// Item ids bound to each direction, indexed the same way as Offsets; null means the slot
		/// is unbound.
		/// </summary>
		public static readonly string[] HotKeys = new string[4];

		public static readonly int[] Counts = new int[4];
		/// <summary>
		/// Icon offsets from the D-pad center in unscaled pixels: index 0 is above, 1 left, 2 right
		/// and 3 below.
		/// </summary>
		public static readonly Vector2[] Offsets = new[] { new Vector2(0, -17), new Vector2(-17, 0), new Vector2(17, 0), new Vector2(0, 17) };
		public static int Mode;
		public static int Frame;

		/// <summary>
		/// While a controller is focusing the UI, a press edits the binding instead of using an
		/// item: an empty slot clears it, a slot whose item has UsableInfo binds its id, and any
		/// other slot leaves it unchanged.
		/// </summary>
		private static void CheckHotKeyPress(int index)
		{
			if (Globals.Game.Terminal.Active) return;
			if (ControllerUiInputSystem.IsFocusingUi)
			{
				if (ControllerUiInputSystem.FocusedElement is CandideInventorySlot inventorySlot)
				{
					if (inventorySlot.IsEmptySlot)
					{
						HotKeys[index] = null;
					}
					else
					{
						var info = inventorySlot.Inventory.Model.InventorySlots[inventorySlot.SlotIndex];
						if (info.UsableInfo != null)
						{
							HotKeys[index] = info.Data.Id;
						}
					}
				}
				return;
			}
			if (HotKeys[index] == null) return;
			if (!GameState.TryGetLocalPlayerInventory(out SimpleInventory inventory)) return;
			// The loop walks slots from last to first and calls TryUseItem on the first stack whose
			// id matches, so one press uses a single item.
			for (var i = inventory.Model.InventorySlots.Length - 1; i >= 0; i--)
			{
				var instance = inventory.Model.InventorySlots[i];
				if (instance != null && instance.Data.Id == HotKeys[index])
				{
					ItemInstanceManager.TryUseItem(instance);
					break;
				}
			}
		}

		public static void Update()
		{
			if (Globals.Game.Terminal.Active) return;
			var focusingElement = CandideUiSystem.InputFocusableElement != null;
			// If several hot keys are held, only the first in order 1 to 4 sets Frame and can
			// fire. None fires while a UI element holds input focus, and Frame 0 is drawn when no
			// key counts as held.
			if (Keybinds.HotKey1.Down() && !focusingElement)
			{
				Frame = 2;
				if (Keybinds.HotKey1.Pressed()) CheckHotKeyPress(0);
			}
			else if (Keybinds.HotKey2.Down() && !focusingElement)
			{
				Frame = 1;
				if (Keybinds.HotKey2.Pressed()) CheckHotKeyPress(1);
			}
			else if (Keybinds.HotKey3.Down() && !focusingElement)
			{
				Frame = 3;
				if (Keybinds.HotKey3.Pressed()) CheckHotKeyPress(2);
			}
			else if (Keybinds.HotKey4.Down() && !focusingElement)
			{
				Frame = 4;
				if (Keybinds.HotKey4.Pressed()) CheckHotKeyPress(3);
			}
			else
			{
				Frame = 0;
			}
		}

		public static void Draw(SpriteBatch batch)
		{
			var l = 30;
			// y keeps the D-pad 30 unscaled pixels above the bottom, and the layout is scaled only
			// when drawn. Example: a viewport height of 720 with scale 3 gives y = 210, so the
			// center is drawn at (90, 630).
			var y = batch.GraphicsDevice.Viewport.Height / Globals.CameraScale - 30;
			var position = new Vector2(l, y);
			if (!GameState.TryGetLocalPlayerInventory(out SimpleInventory inventory)) return;
			DPadSprite.DrawCentered(batch, position * Globals.CameraScale, Frame, Color.White, Globals.CameraScale);
			for (int i = 0; i < HotKeys.Length; i++)
			{
				string key = HotKeys[i];
				if (key == null) continue;
				var iconInfo = IconDataBase.GetIconOrMissing(ItemDataBase.GetIconForItem(key));
				var icon = iconInfo.GetIcon();
				var slotPosition = (position + Offsets[i]) * Globals.CameraScale;
				var count = inventory.Model.GetItemCount(key);
				// An item with no stock stays bound and is drawn at half alpha without a count.
				icon.SpriteSheet.DrawCentered(batch, slotPosition, icon.Frame, count == 0 ? new Color(Color.White, 0.5f) : Color.White, Globals.CameraScale);
				if (count != 0) FontManager.OculiOutline.RenderFont.DrawText(batch, count.ToString(), slotPosition + new Vector2(5, 1) * Globals.CameraScale, Color.White, 0, Vector2.Zero, new Vector2(1));
			}
		}
	}
}
