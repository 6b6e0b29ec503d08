/*
 * Reuses the inventory window with the given column count and restyles it with frame 0 of the
 * gravestone sprite sheet. It turns on ManualGraphics and shifts the stack panel, the anchor and
 * the anchor's highlight so they fit that background. Only layout and appearance change; inventory
 * behaviour comes from InventoryWindow.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.ProximityWindows;
using Calratec.CandideUI.UserControls;
using DorleZa.Shared;
using Microsoft.Xna.Framework;
using Shared.Models.Items;
using Shared.Text;

namespace Calratec.CandideUI.Windows
{
	public class GravestoneInventoryWindow : InventoryWindow
	{
		public GravestoneInventoryWindow(WindowGraphics graphics, int columnCount) : base(columnCount)
		{
			var args = new CustomBackgroundArgs()
			{
				TopLeftPixelOffset = new Point(13, 18),
				BottomRightPixelOffset = new Point(13, 13),
				Frame = 0, SpriteSheet = Content.SpriteSheet($"media/interface/new_ui_parts/ui_gravestone")
			};
			SetArgs(args);
			ManualGraphics = true;

			InventoryStackPanel.Padding = CandideThickness.Zero;

			// The slot grid starts 25 pixels down and 1 pixel in, with padding removed so these
			// offsets are exact.
			InventoryStackPanel.Top_Pixels = 25;
			InventoryStackPanel.Left_Pixels = 1;

			Anchor.Top_Pixels = 5;

			Anchor.HighlightElement.Width = 162;
			Anchor.HighlightElement.Height = 20;
			Anchor.HighlightElement.Top_Pixels = 2;
			Anchor.HighlightElement.Left_Pixels = 10;

			// The title is moved down by the same 5 pixels as the anchor, added to its existing
			// offset, so the two stay aligned.
			Title.Top_Pixels += Anchor.Top_Pixels;
		}
	}
}
