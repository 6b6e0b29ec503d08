/*
 * Name of the client event bus plus the string keys for client events. All values are distinct
 * compile-time constants, so listeners and senders match only when they use the same constant.
 */
using Calratec.Accessibility;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.Sound;
using ObteRa.MessageModels.Worlds;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared;
using Shared.Helpers;
using Calratec.Ambience;
using Calratec.CandideUI;
using Calratec.Combat;
using Shared.Combat;
using Shared.Combat.Spells;
using Shared.Models;
using Shared.Entity;
using Calratec.GameModels.Services;

namespace Calratec
{
	public static class ClientKeys
	{
		/// <summary>
		/// This one names the bus itself; every other constant is an event key.
		/// </summary>
		public const string EventBusName = "client-bus";

		public const string LocalClientDisconnected = "we-disconnected";
		public const string PlayerCharacterLoaded = "player-character-loaded";
		/// <summary>
		/// The split-stack string carries an inventory prefix that its constant name lacks.
		/// </summary>
		public const string Ui_InventoryItemPickedUp = "ui-inventory-item-picked-up";
		public const string Ui_InventoryOpened = "ui-inventory-opened";
		public const string Ui_WorkbenchCraftingRecipeSelected = "ui-workbench-crafting-recipe-selected";
		public const string Ui_InventoryItemQuickUse = "ui-inventory-item-quick-use";
		public const string Ui_InventoryItemQuickEquip = "ui-inventory-item-quick-equip";
		public const string Ui_ConstructionUiOpened = "ui-construction-ui-opened";
		public const string Ui_SplitStackWindowOpened = "ui-inventory-split-stack-opened";

		public const string PlayerCharacterGrabbedSomething = "player-grabbed-something";
		public const string PlayerDashed = "player-dashed";

		/// <summary>
		/// These two keys have different strings, so a listener for one does not hear the other.
		/// </summary>
		public const string WorldItemLooted = "world-item-looted";
		public const string ItemLooted = "item-looted";
		/// <summary>
		/// The string does not follow the constant name, so match on the constant rather than on a
		/// string built from the name.
		/// </summary>
		public const string LogGeneratingTreeFelled = "client-tree-fell";
		public const string FurniturePlaced = "furniture-placed";
		public const string PlayerBuiltConstruction = "player-built-construction";
		public const string PlayerKilledEntity = "player-killed-entity";
		
		public const string NewWorldQuestsAdded = "new-world-quests";
		public const string NewPersonalQuestsAdded = "new-personal-quests";
		public const string QuestCompleted = "quest-completed";

		public const string RewardUnlocked = "reward-unlocked";

		public const string WorldFlagUpdated = "world-flag-updated";

		public const string BossFightStarted = "boss-fight-started";
		/// <summary>
		/// BossFightEnding maps to the past-tense string boss-fight-ended.
		/// </summary>
		public const string BossFightEnding = "boss-fight-ended";
		public const string ReceivedSpellCast = "received-spell-cast";

		/// <summary>
		/// These four strings start with on-, unlike the other event strings.
		/// </summary>
		public const string OpenedTutorialJournal = "on-tutorial-journed-opened";
		public const string OpenedFavours = "on-skills-and-favours-opened";
		public const string OpenedDayReports = "on-day-reports-opened";
		public const string OpenedRaidReports = "on-raid-reports-opened";

		/// <summary>
		/// Report and favour keys are separate from the matching opened keys above.
		/// </summary>
		public const string NewDayReport = "new-day-report";
		public const string NewRaidReport = "new-raid-report";
		public const string GainedFavour = "gained-favour";
	}
}
