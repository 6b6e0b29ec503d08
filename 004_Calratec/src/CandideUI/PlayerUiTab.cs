/*
 * Tabs of the player UI: inventory, stats, quests, skills and favours, reports, furniture, map and
 * tutorials.
 */
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Services;
using Calratec.GameModels;
using Calratec.CandideUI.Tutorial;

namespace Calratec.CandideUI
{
	public enum PlayerUiTab
	{
		Inventory,
		InventoryAndStats,
		Quests,
		SkillsAndFavours,
		TownReports,
		Furniture,
		Map,
		Tutorials
	}
}
