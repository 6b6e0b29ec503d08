/*
 * Exposes game-state queries to Yarn dialogue scripts so that they can branch on buildings,
 * rewards, world tier, god progression, favours, equipment, flags, inventory and quests.
 * RegisterCustomCommands binds each static method in a Yarn Library under a script-facing name.
 * Each query reads GameState, the local player or a static database. Most lookups that miss a key
 * answer 0 or false, some after logging a warning. GetCitizenRequestDialogueLine instead returns a
 * formatted localized sentence, or the text ERROR for an unknown request.
 */
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Yarn;
using static DorleZa.Shared.Helpers.WarningHelper;
using static ObteRa.Helpers.EquipmentSimpleInventoryHelper;
using Calratec.GameModels;
using Calratec.Graphics;
using FontStashSharp.RichText;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Citizens;
using Shared.Text;

namespace Calratec.Dialogue;

public static class CustomYarnCommands
{
    /// <summary>
    /// The delegate casts fix the parameter and return types that Yarn sees for each function. The
    /// string names are what scripts call, so renaming one breaks every script that uses the old
    /// name.
    /// </summary>
    internal static void RegisterCustomCommands(Library yarnLibrary)
    {
        yarnLibrary.RegisterFunction("GetBuildingAmount", (Func<string, int>)GetBuildingAmount);
        yarnLibrary.RegisterFunction("GetBuildingTypeAmount", (Func<string, int>)GetBuildingTypeAmount);
        
        yarnLibrary.RegisterFunction("HasUnlockedReward", (Func<string, bool>)HasUnlockedReward);
        yarnLibrary.RegisterFunction("GetWorldTier", (Func<int>)GetWorldTier);
        
        yarnLibrary.RegisterFunction("IsQuestActive", (Func<string, bool>)IsQuestActive);
        yarnLibrary.RegisterFunction("IsQuestAvailable", (Func<string, bool>)IsQuestAvailable);
        yarnLibrary.RegisterFunction("HasRoomForCitizen", (Func<bool>)HasRoomForCitizen);
        
        yarnLibrary.RegisterFunction("GetGodWorshipLevel", (Func<string, int>)GetGodWorshipLevel);
        yarnLibrary.RegisterFunction("GetGodSpentWorshipPoints", (Func<string, int>)GetGodSpentWorshipPoints);

        yarnLibrary.RegisterFunction("GetPlayerFavoursAmountForGod", (Func<string, int>)GetPlayerFavoursAmountForGod);
        
        yarnLibrary.RegisterFunction("HasEquipmentForSlot", (Func<int, bool>)HasEquipmentForSlot);
        
        yarnLibrary.RegisterFunction("HasCharacterFlag", (Func<string, bool>)HasCharacterFlag);
        yarnLibrary.RegisterFunction("GetWorldFlagValue", (Func<string, int>)GetWorldFlagValue);

        yarnLibrary.RegisterFunction("GetInventoryItemAmount", (Func<string, int>)GetInventoryItemAmount);
        
        yarnLibrary.RegisterFunction("IsQuestObjectivesComplete", (Func<string, bool>)IsQuestObjectivesComplete);
        yarnLibrary.RegisterFunction("IsQuestFinished", (Func<string, bool>)IsQuestFinished);
        
        yarnLibrary.RegisterFunction("GetCitizenRequestDialogueLine", (Func<string, string>)GetCitizenRequestDialogueLine);
    }
    
    public static int GetBuildingAmount(string buildingId)
    {
        // Counts the entries in GameState.Buildings whose model matches this BuildingDataId, so an
        // unknown ID simply yields 0; the next method matches BuildingTypeId instead.
        return GameState.Buildings.Count(building => building.Value.Model.BuildingDataId == buildingId);
    }
    
    public static int GetBuildingTypeAmount(string buildingTypeId)
    {
        return GameState.Buildings.Count(building => building.Value.Model.BuildingTypeId == buildingTypeId);
    }

    public static bool HasUnlockedReward(string rewardId)
    {
        return GameState.UnlockedRewards.Contains(rewardId);
    }

    public static int GetWorldTier()
    {
        // The tier is computed from the set of unlocked rewards on each call rather than read from
        // stored state.
        return WorldTierHelper.GetProgressionTier(GameState.UnlockedRewards);
    }

    public static int GetGodWorshipLevel(string godId)
    {
        // A god with no progression entry counts as level 0 rather than causing an error.
        if (!GameState.GodProgression.TryGetValue(godId, out var godProgression))
            return 0;

        return godProgression.Level;
    }
    
    public static int GetGodSpentWorshipPoints(string godId)
    {
        // Uses the same fallback as GetGodWorshipLevel, so an untracked god yields 0.
        if (!GameState.GodProgression.TryGetValue(godId, out var godProgression))
            return 0;

        return godProgression.TotalWorshipPoints;
    }

    public static int GetPlayerFavoursAmountForGod(string godId)
    {
        var favoursCount = 0;
        // Favour IDs missing from FavourDataBase are skipped silently. For example, three favours
        // where one is unknown and the other two belong to this god give 2.
        foreach (var (favourId, _) in GameState.LocalPlayer.Character.Character.Skills.Favours)
        {
            if (FavourDataBase.TryGetFavour(favourId, out var favourData))
            {
                if (favourData.GodId == godId)
                    favoursCount++;
            }
        }
        return favoursCount;
    }

    public static bool HasEquipmentForSlot(int slotId)
    {
        // Rejects IDs outside 0 to EquipmentSlotsCount minus 1 before InventorySlots is indexed,
        // logging a warning and answering false instead of throwing.
        if (slotId < 0 || slotId >= EquipmentSlotsCount)
        {
            Warning($"{nameof(HasEquipmentForSlot)}: Illegal slot ID provided {slotId}");
            return false;
        }
        
        // If the equipment inventory is not active, the slot is reported as empty.
        if (!GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.EquipmentInventoryId, out var inventory))
            return false;
        
        var item = inventory.Model.InventorySlots[slotId];
        return item is not null;
    }

    public static bool HasCharacterFlag(string characterFlagId)
    {
        return GameState.LocalPlayer.Character.Character.Flags.ContainsKey(characterFlagId);
    }

    public static int GetWorldFlagValue(string flagName)
    {
        // A world flag that was never set reads as 0, and only IntValue1 of a flag is exposed to
        // scripts.
        if (!GameState.WorldFlags.TryGetValue(flagName, out var flag))
            return 0;
     
        return flag.IntValue1;
    }
    
    public static bool HasRoomForCitizen()
    {
        // Uses the closest-town search only as an existence check, returning true when any town
        // with a free slot is found.
        return TownsManager.GetClosestTownWithAvailableSlot() != null;
    }
    
    public static bool IsQuestActive(string questId)
    {
        // A quest counts as active if it is either an active world quest or one of the local
        // player's active personal quests.
        return GameState.ActiveWorldQuests.ContainsKey(questId) || GameState.LocalPlayer.Character.Character.ActivePersonalQuest.ContainsKey(questId);
    }

    public static bool IsQuestAvailable(string questId)
    {
        // An unknown quest ID logs a warning and yields false. Because the type check requires
        // WorldQuest, personal quests always return false here.
        var questData = QuestsDataBase.GetQuestOrNull(questId);
        if (questData is null)
        {
            Warning("IsQuestAvailable: Quest " + questId + " doesn't exist in the database");
            return false;
        }
        return questData.QuestType == Shared.Models.Quests.QuestType.WorldQuest && GameModels.Managers.QuestsManager.IsNpcQuestAvailable(questData);
    }

    public static int GetInventoryItemAmount(string itemId)
    {
        if (GameState.TryGetLocalPlayerInventory(out var inventory))
            return inventory.Model.GetItemCount(itemId);

        return 0;
    }

    public static bool IsQuestObjectivesComplete(string questId)
    {
        // The database lookup only validates the ID. The state is then read from active world
        // quests first, then from the player's personal quests, and a quest in neither gives
        // false.
        var questData = QuestsDataBase.GetQuestOrNull(questId);
        if (questData is null)
        {
            Warning($"<<{nameof(IsQuestObjectivesComplete)}>> Quest ID '{questId}' doesn't exist in the database");
            return false;
        }
        
        if (!GameState.ActiveWorldQuests.TryGetValue(questId, out var quest))
        {
            if (!GameState.LocalPlayer.Character.Character.ActivePersonalQuest.TryGetValue(questId, out quest))
                return false;
        }
        
        // Only a quest still held in an active collection can answer true; quests in the finished
        // collections are checked by IsQuestFinished.
        return quest.State == Shared.Models.Quests.QuestState.Completed;
    }
    
    public static bool IsQuestFinished(string questId)
    {
        var questData = QuestsDataBase.GetQuestOrNull(questId);
        if (questData is null)
        {
            Warning($"<<{nameof(IsQuestFinished)}>> Quest ID '{questId}' doesn't exist in the database");
            return false;
        }

        // TryGetValue is used only to test membership, first in finished world quests and then in
        // the player's finished personal quests.
        return GameState.FinishedWorldQuests.TryGetValue(questId, out _) || 
               GameState.LocalPlayer.Character.Character.FinishedPersonalQuests.TryGetValue(questId, out _);
    }
    
    public static string GetCitizenRequestDialogueLine(string citizenRequestId)
    {
        // An unknown request ID returns the literal text ERROR as the dialogue line.
        if (!CitizenRequestDataBase.TryGetCitizenRequestData(citizenRequestId, out var citizenRequestData))
            return "ERROR";

        var godData = GodsDataBase.GetGodOrMissing(citizenRequestData.GodId);
        var itemData = ItemDataBase.GetItemDataOrMissing(citizenRequestData.ItemId);
        // Builds the item name as rich-text markup: an icon tag, then a bold font and a light blue
        // colour around the translated name. For an icon x this gives "/i[i_x]
        // /f[MainBold]/c[hex]Name/cd/fd".
        var itemNameWithIconAndColor = "/i[i_" + itemData.Icon + "] " + "/f[MainBold]/c[" + ColorStorage.ToHexString(StyleHelper.TextLightBlue) + "]" + itemData.Name.GetTranslation() + "/cd/fd";
        
        // Each display string ID selects a localized format string that takes the item name;
        // GodToldMeIShouldGet also takes the god's translated name. Any other ID throws
        // ArgumentOutOfRangeException.
        return citizenRequestData.DisplayStringId switch
        {
            CitizenRequestStringId.DoYouHaveAny => StringDefinitions.GetFormatString("Citizens_Dialogue_DoYouHaveAny", itemNameWithIconAndColor),
            CitizenRequestStringId.ISeemToHaveLostMy => StringDefinitions.GetFormatString("Citizens_Dialogue_ISeemToHaveLostMy", itemNameWithIconAndColor),
            CitizenRequestStringId.LifeWouldBeALotEasierWithSome => StringDefinitions.GetFormatString("Citizens_Dialogue_LifeWouldBeALotEasierWithSome", itemNameWithIconAndColor),
            CitizenRequestStringId.GodToldMeIShouldGet => StringDefinitions.GetFormatString("Citizens_Dialogue_GodToldMeIShouldGet", itemNameWithIconAndColor, godData.Name.GetTranslation()),
            CitizenRequestStringId.TryingToGetMyHandsOn => StringDefinitions.GetFormatString("Citizens_Dialogue_TryingToGetMyHandsOn", itemNameWithIconAndColor),
            CitizenRequestStringId.IfYouRunIntoAny => StringDefinitions.GetFormatString("Citizens_Dialogue_IfYouRunIntoAny", itemNameWithIconAndColor),
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
