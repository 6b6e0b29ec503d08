/*
 * Applies server quest messages to the client's world quests and the local character's personal
 * quests. Add messages insert quest instances and may set the tracked quest through CheckAutoPin.
 * Update messages walk each change, announce completions through chat, the client event bus, sound
 * and analytics, write the new state and objectives, then remove finished and failed quests from
 * the active table and return both id lists in an UpdateQuestsResult. Full sync methods clear and
 * refill the tables from a snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Items;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Chat;
using DorleZa;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.Quests;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Models.Quests;
using Shared.Text;

namespace Calratec.GameModels.Controllers;

public static class QuestsController
{
    /// <summary>
    /// Dictionary.Add throws on an id already present, so a duplicate quest stops the loop partway.
    /// Each added quest may take over tracking, so when several are auto-tracked the last one in
    /// the message wins.
    /// </summary>
    public static void AddWorldQuests(AddQuestsMessage msg)
    {
        foreach (var questInstanceModel in msg.QuestInstances)
        {
            GameState.ActiveWorldQuests.Add(questInstanceModel.QuestId, questInstanceModel);
            CheckAutoPin(questInstanceModel.QuestId);
        }
    }

    /// <summary>
    /// Same pattern as AddWorldQuests, on the local character's personal quests, with the same
    /// duplicate rule.
    /// </summary>
    public static void AddPersonalQuests(AddPersonalQuestsMessage msg)
    {
        foreach (var questInstanceModel in msg.AddQuestsMessage.QuestInstances)
        {
            GameState.LocalPlayer.Character.Character.ActivePersonalQuest.Add(questInstanceModel.QuestId,
                questInstanceModel);
            CheckAutoPin(questInstanceModel.QuestId);
        }
    }

    /// <summary>
    /// Uses GetQuestOrMissing, so no null check is done. If the quest data asks for auto tracking
    /// it becomes the tracked quest, and true tells the caller this happened;
    /// SyncFullLocalPlayerCharacter uses that to stop after the first hit.
    /// </summary>
    private static bool CheckAutoPin(string questId)
    {
        var questData = QuestsDataBase.GetQuestOrMissing(questId);
        if (questData.AutoTrackWhenAdded)
        {
            PlayerGameState.TrackedQuestId = questId;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Updates for ids not in ActiveWorldQuests are only warned about and skipped, so they appear
    /// in neither list of the result.
    /// </summary>
    public static UpdateQuestsResult UpdateWorldQuests(UpdateQuestsMessage msg)
    {
        var failedQuests = new List<string>();
        var finishedQuests = new List<string>();

        foreach (var updateQuestMessage in msg.Updates)
        {
            if (!GameState.ActiveWorldQuests.ContainsKey(updateQuestMessage.QuestId))
            {
                WarningHelper.Warning("Couldn't find active world quest with ID: " + updateQuestMessage.QuestId);
                continue;
            }

            switch (updateQuestMessage.State)

            {
                case QuestState.Failed:
                    failedQuests.Add(updateQuestMessage.QuestId);
                    break;
                // The id goes into the result even when the quest data is missing; only the chat
                // line, event, sound and FinishedWorldQuests entry depend on finding the data.
                case QuestState.Finished:
                    {
                        finishedQuests.Add(updateQuestMessage.QuestId);

                        //Chat notification
                        var questData = QuestsDataBase.GetQuestOrNull(updateQuestMessage.QuestId);
                        if (questData is null)
                        {
                            WarningHelper.Warning("Couldn't find Quest " + updateQuestMessage.QuestId +
                                                  " in the DataBase");
                        }
                        else
                        {
                            // The god-specific completion text is used when the quest's associated
                            // god is found; otherwise the plain completion text is sent.
                            var godData = Shared.Data.GodsDataBase.GetGodOrNull(questData.AssociatedGodId);
                            ChatLogManager.SendLocalChatMessage(
                                godData != null
                                    ? Shared.Text.StringDefinitions.GetFormatString("Quests_Chat_GodQuestCompleted",
                                        questData.Name.GetTranslation(), godData.Name.GetTranslation())
                                    : Shared.Text.StringDefinitions.GetFormatString("Quests_Chat_QuestCompleted",
                                        questData.Name.GetTranslation()),
                                ObteRa.Models.ChatMessageType.System);

                            Globals.Game.ClientEventBusManager.SendEvent("quest-completed", updateQuestMessage.QuestId,
                                true);
                        
                            Sound.SoundPlayer.PlayEventOneShot("event:/music/stingers/quest_complete", 1f);
                            GameState.FinishedWorldQuests.Add(updateQuestMessage.QuestId);
                        }

                        break;
                    }
                // Active here means the quest is still running but its objective list changed.
                case QuestState.Active:
                    //This quest objective list has changed, play a sound
                    Sound.SoundPlayer.PlayEventOneShot("event:/interface/offering/ui_complete_quest_objective");
                    break;
                case QuestState.NotStarted:
                    break;
                // Any state outside the four handled ones throws, aborting the rest of the batch
                // while earlier updates stay applied and nothing is removed from the table.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            //if we weren't removed, update the state
            GameState.ActiveWorldQuests[updateQuestMessage.QuestId].State = updateQuestMessage.State;
            // State and objectives are written even for finished and failed quests; removal waits
            // until after the loop because these indexer reads would throw for an id already
            // removed.
            GameState.ActiveWorldQuests[updateQuestMessage.QuestId].ObjectivesState =
                updateQuestMessage.ObjectivesState;
        }

        //Cull any completed or Failed quests from the dictionary
        foreach (var questId in failedQuests)
        {
            // Removed only here, after every update in the message has been applied.
            GameState.ActiveWorldQuests.Remove(questId);
        }

        foreach (var questId in finishedQuests)
        {
            GameState.ActiveWorldQuests.Remove(questId);
        }

        // Callers get the ids that left the active table in this call, split by outcome.
        return new UpdateQuestsResult()
        {
            FinishedQuests = finishedQuests,
            FailedQuests = failedQuests,
        };
    }

    /// <summary>
    /// Mirrors UpdateWorldQuests for the local character's personal quests. Completion here checks
    /// FinishedPersonalQuests first so the chat message, analytics entry and event fire once per
    /// quest, and no completion sound plays.
    /// </summary>
    public static UpdateQuestsResult UpdatePersonalQuests(UpdatePersonalQuestsMessage msg)
    {
        var failedQuests = new List<string>();
        var finishedQuests = new List<string>();

        foreach (var updateQuestMessage in msg.UpdateQuestsMessage.Updates)

        {
            if (!GameState.LocalPlayer.Character.Character.ActivePersonalQuest.ContainsKey(
                    updateQuestMessage.QuestId))
            {
                WarningHelper.Warning("Couldn't find active world quest with ID: " + updateQuestMessage.QuestId);
                continue;
            }

            switch (updateQuestMessage.State)
            {
                case QuestState.Finished:
                    {
                        finishedQuests.Add(updateQuestMessage.QuestId);

                        // A quest already in FinishedPersonalQuests is still put in the result and
                        // removed from the active table; only the notifications are skipped.
                        if (GameState.LocalPlayer.Character.Character.FinishedPersonalQuests.Contains(
                                updateQuestMessage.QuestId))
                        {
                            //Something has gone wrong, we are trying to complete this quest but it's already added
                            WarningHelper.Warning(
                                "Tried to mark a personal quest as finished, but it's already finished. ID: " +
                                updateQuestMessage.QuestId);
                        }
                        else
                        {
                            //Notify about quest complete only once
                            var questData = QuestsDataBase.GetQuestOrMissing(updateQuestMessage.QuestId);
                            ChatLogManager.SendLocalChatMessage(Shared.Text.StringDefinitions.GetFormatString(
                                "Quests_Chat_PersonalQuestCompleted",
                                questData.Name.GetTranslation()), ObteRa.Models.ChatMessageType.Info);
                            // The id is recorded before the analytics and event, so a repeated
                            // Finished update for this quest takes the warning branch instead of
                            // announcing again.
                            GameState.LocalPlayer.Character.Character.FinishedPersonalQuests.Add(updateQuestMessage
                                .QuestId);

                            //Analytics

                            PlayerGameState.Analytics.Log(
                                $"quest:completed:{Shared.Analytics.AnalyticsHandler.ToIdString(updateQuestMessage.QuestId)}",
                                GameState.GetCharacterPlayTimeHours());

                            Globals.Game.ClientEventBusManager.SendEvent("quest-completed", updateQuestMessage.QuestId,
                                true);
                        }

                        break;
                    }
                // Failed personal quests are removed without any chat message or event.
                case QuestState.Failed:
                    failedQuests.Add(updateQuestMessage.QuestId);
                    break;
                case QuestState.Active:
                    Sound.SoundPlayer.PlayEventOneShot("event:/interface/offering/ui_complete_quest_objective");

                    break;
                case QuestState.NotStarted:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            //if we weren't removed, update the state
            GameState.LocalPlayer.Character.Character.ActivePersonalQuest[updateQuestMessage.QuestId].State =
                updateQuestMessage.State;
            // As in the world version, removal is deferred so these indexer reads still find the
            // entry.
            GameState.LocalPlayer.Character.Character.ActivePersonalQuest[updateQuestMessage.QuestId]
                    .ObjectivesState =
                updateQuestMessage.ObjectivesState;
        }


        //Cull any completed or Failed quests from the dictionary
        foreach (var questId in failedQuests)
        {
            GameState.LocalPlayer.Character.Character.ActivePersonalQuest.Remove(questId);
        }

        foreach (var questId in finishedQuests)
        {
            GameState.LocalPlayer.Character.Character.ActivePersonalQuest.Remove(questId);
        }

        return new UpdateQuestsResult()
        {
            FailedQuests = failedQuests,
            FinishedQuests = finishedQuests
        };
    }

    /// <summary>
    /// Replaces both world-quest collections with the snapshot. Unlike AddWorldQuests it never
    /// calls CheckAutoPin, so loading state leaves the tracked quest alone; Add still throws on a
    /// duplicate id in the snapshot.
    /// </summary>
    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        GameState.ActiveWorldQuests.Clear();
        GameState.FinishedWorldQuests.Clear();

        foreach (var modelActiveWorldQuest in model.ActiveWorldQuests)
        {
            GameState.ActiveWorldQuests.Add(modelActiveWorldQuest.QuestId, modelActiveWorldQuest);
        }

        foreach (var questId in model.FinishedWorldQuests)
        {
            GameState.FinishedWorldQuests.Add(questId);
        }
    }

    public static void SyncFullLocalPlayerCharacter(ServerPlayerMessage playerMessage)
    {
        // Cleared only when the collections are different instances; if the message holds the very
        // collection the local character uses, clearing it would wipe the source the loops below
        // read from.
        if (GameState.LocalPlayer.Character.Character.ActivePersonalQuest !=
            playerMessage.Model.Character.ActivePersonalQuest)
        {
            GameState.LocalPlayer.Character.Character.ActivePersonalQuest.Clear();
        }

        if (GameState.LocalPlayer.Character.Character.FinishedPersonalQuests !=
            playerMessage.Model.Character.FinishedPersonalQuests)
        {
            GameState.LocalPlayer.Character.Character.FinishedPersonalQuests.Clear();
        }

        // Auto tracking is tried only for a character with no finished personal quests. Example:
        // with two active quests both marked auto-track, the first one met in enumeration order is
        // tracked, since the flag turns false after the first success.
        var checkAutoTracked = playerMessage.Model.Character.FinishedPersonalQuests.Count == 0;
        //Add Active quests
        foreach (var questKvp in playerMessage.Model.Character.ActivePersonalQuest)
        {
            // Indexer assignment, so an entry kept because the collections were the same instance
            // is overwritten rather than causing Add to throw.
            GameState.LocalPlayer.Character.Character.ActivePersonalQuest[questKvp.Key] = questKvp.Value;
            //if this is the 1st time loading this character, check if a new quest should be auto tracked
            if (checkAutoTracked)
            {
                if (CheckAutoPin(questKvp.Key))
                {
                    checkAutoTracked = false;
                }
            }
        }

        //Add Finished quests
        foreach (var questId in playerMessage.Model.Character.FinishedPersonalQuests)
        {
            GameState.LocalPlayer.Character.Character.FinishedPersonalQuests.Add(questId);
        }
    }
}

/// <summary>
/// Ids of quests that an update call removed from the active table; both lists must be set when the
/// object is created.
/// </summary>
public class UpdateQuestsResult
{
    public required List<string> FinishedQuests;
    public required List<string> FailedQuests;
}
