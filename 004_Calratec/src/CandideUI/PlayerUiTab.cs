using Calratec.GameModels.GameObjects.WindowStateSystem;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Services;
using Calratec.GameModels.Texts;
using Calratec.GameModels;
using ObteRa.MessageModels.PlayerAdmin;
using Calratec.GameModels.Models.Quests.Summary;
using Calratec.CandideUI.Tutorial;

namespace Calratec.CandideUI
{
	/// <summary>
	/// Values follow declaration order, so inserting a tab renumbers every tab after it.
	/// </summary>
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
