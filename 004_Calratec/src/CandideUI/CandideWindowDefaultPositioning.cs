/*
 * Eight window kinds, from the health bar to the furniture window, that have default placements.
 */
using Calratec.CandideUI;
using Calratec.GameModels.Managers;
using DorleZa.Shared.Graphics;
using Calratec.CalratecUI.UserControls;

namespace Calratec.CandideUI
{
    public enum CandideWindowDefaultPositioning {
		HealthBar,
		NotificationWindow,
		ChatWindow,
		TownModeSelectionWindow,
		Inventory,
		SecondaryInventory,
		Equipment,
		FurnitureWindow
	}
}
