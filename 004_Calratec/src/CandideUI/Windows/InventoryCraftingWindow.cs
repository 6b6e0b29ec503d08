/*
 * Wraps an InventoryCraftingControl in a window 168 wide. The Inventory property and
 * OnInventoryChanged forward straight to the control. Whoever owns this window must set Inventory
 * and call OnInventoryChanged when the contents change, because the window does not listen for
 * changes itself.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Shared.Models.Items;

namespace Calratec.CandideUI.Windows
{
	public class InventoryCraftingWindow : CandideWindow
	{
		private readonly CandideWindow _owningParentWindow;
		private readonly InventoryCraftingControl _control;

		public SimpleInventory Inventory { get => _control.Inventory; set => _control.Inventory = value; }

		public InventoryCraftingWindow(CandideWindow owningParentWindow)
		{
			Width = 168;

			_owningParentWindow = owningParentWindow;

			_control = new InventoryCraftingControl("InventoryCraftingWindow")
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
			};

			SetChild(_control);
		}

		public void OnInventoryChanged()
		{
			_control.OnInventoryChanged();
		}
	}
}
