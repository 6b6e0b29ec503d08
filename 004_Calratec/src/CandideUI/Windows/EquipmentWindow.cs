/*
 * Builds the player's equipment window on a custom sprite-sheet background. It contains an
 * equipment control bound to the local player entity, a weapon switch button, two secondary hand
 * slot displays, a translated title and a drag handle. Special clicks on equipment slots are
 * passed to the shared inventory special-action handler, and an inventory error raised by the
 * control closes the window. All setup happens in the constructor; the class adds no per-frame
 * logic.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.UserControls;
using DorleZa.Shared;
using Microsoft.Xna.Framework;
using Shared.Models.Items;
using Shared.Text;

namespace Calratec.CandideUI.Windows
{
	public class EquipmentWindow : CandideCustomGraphicsWindow
	{
		public readonly EquipmentControl EquipmentControl;

		/// <summary>
		/// The pixel offsets tell the custom background how far the content area is inset from the
		/// sprite's edges: 6 and 32 at the top-left, 6 and 12 at the bottom-right.
		/// </summary>
		public EquipmentWindow() : base(new CustomBackgroundArgs()
		{
			SpriteSheet = Content.SpriteSheet("media/interface/new_ui_parts/ui_equipment"),
			TopLeftPixelOffset = new Point(6, 32),
			BottomRightPixelOffset = new Point(6, 12)
		})
		{
			// Top and Left are multiplied by the UI scale here, while the other children set
			// unscaled offsets through their _Pixels properties.
			EquipmentControl = new EquipmentControl()
			{
				EntityId = Globals.Game.Player.Id,
				Width = 134,
				Height = 199,
				Top = 23 * CandideUiSystem.Scale,
				Left = 6 * CandideUiSystem.Scale,
				OnMouseSpecialClickFunc = args => CandideExtendedInteractionsHandler.InventoryItemSpecialHandler
					.SpecialAction(args.Slot)			};

			EquipmentControl.OnInventoryError += (_, __) => Close();

			var switchButton = new WeaponSwitchButton()
			{
				Top_Pixels = 26,
				Left_Pixels = 6
			};

			var leftHand = new SecondaryEquipmentSlotDisplay(EquipmentType.LeftHand) { Left_Pixels = 14, Top_Pixels = 55 };
			var rightHand = new SecondaryEquipmentSlotDisplay(EquipmentType.RightHand) { Left_Pixels = 112, Top_Pixels = 55 };

			// The drag rectangle starts at x 11 and is 122 wide, matching the title layout's left
			// offset of 11 and width of 122, so dragging works on the title strip.
			var dragHandle = new CandideWindowAnchorDrag(this, new Rectangle(11, 5, 122, 12))
			{ 
				Width = 146,
				Height = 20,
			};

			CandidePanel panel = new() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
			panel.AddChild(new TranslationCenteredTextLayout(new Point(122, 22))
			{
				Left_Pixels = 11,
				Text = StringDefinitions.GetString("Ui_EQUIPMENT"),
				TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
				TextColor = new Color(255, 190, 72),
				TextStyle = CandideTextStyle.MainOutline,
				TransformScale = new Vector2(0.8f),
				TransformOrigin = new Vector2(0.5f)
			});
			panel.AddChild(leftHand);
			panel.AddChild(rightHand);
			panel.AddChild(EquipmentControl);
			panel.AddChild(switchButton);
			panel.AddChild(dragHandle);
			SetChild(panel);
		}
	}
}
