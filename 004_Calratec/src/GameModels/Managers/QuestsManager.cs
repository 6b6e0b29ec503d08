/*
 * Relays quest messages to QuestsController, which updates the stored quest state, and then tells
 * listeners what changed. Additions are also posted to the client event bus with the full quest
 * instances, while updates go on to HandleQuestUpdates with the raw update list. The controller
 * always runs before the bus event and the change event, so handlers see state that is already
 * updated. IsNpcQuestAvailable reads the same GameState collections to decide whether an NPC may
 * offer a quest.
 */
using Calratec.GameModels.Controllers;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Quests;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Quests;
using System.Collections.Generic;
using System.Linq;
using static Calratec.GameModels.Controllers.QuestsController;

namespace Calratec.GameModels.Managers;

public static class QuestsManager
{
    public delegate void GameStatePersonalQuestsChanged(GameStatePersonalQuestsChangedArgs args);
    public delegate void GameStateWorldQuestsChanged(GameStateWorldQuestsChangedArgs args);
    /// <summary>
    /// Both events are static, so a subscriber stays attached until it unsubscribes. Each raise
    /// uses ?., so with no subscribers the raise does nothing.
    /// </summary>
    public static event GameStatePersonalQuestsChanged PersonalQuestsChanged;
    public static event GameStateWorldQuestsChanged WorldQuestsChanged;

    /// <summary>
    /// Order matters: the controller stores the quests first, then the "new-world-quests" bus event
    /// gets the instances, and last the change event gets only their ids.
    /// </summary>
    public static void AddWorldQuests(AddQuestsMessage msg)
    {
        QuestsController.AddWorldQuests(msg);
        Globals.Game.ClientEventBusManager.SendEvent("new-world-quests", msg.QuestInstances);

        // The finished and failed lists are empty rather than null, so handlers can iterate all
        // three lists without null checks.
        WorldQuestsChanged?.Invoke(new GameStateWorldQuestsChangedArgs(
            new List<string>(),
            new List<string>(),
            msg.QuestInstances.Select(qi => qi.QuestId).ToList()));
    }

    /// <summary>
    /// Same sequence as AddWorldQuests, but the quest instances are read from the nested
    /// AddQuestsMessage.
    /// </summary>
    public static void AddPersonalQuests(AddPersonalQuestsMessage msg)
    {
        QuestsController.AddPersonalQuests(msg);
        Globals.Game.ClientEventBusManager.SendEvent("new-personal-quests", msg.AddQuestsMessage.QuestInstances);

        PersonalQuestsChanged?.Invoke(new GameStatePersonalQuestsChangedArgs(
            new List<string>(), 
            new List<string>(),
            msg.AddQuestsMessage.QuestInstances.Select(qi => qi.QuestId).ToList()));
    }

    /// <summary>
    /// The controller's result supplies the finished and failed ids, and NewQuests is an empty list
    /// because an update adds no quests.
    /// </summary>
    public static void UpdateWorldQuests(UpdateQuestsMessage msg)
    {
        var result = QuestsController.UpdateWorldQuests(msg);

        WorldQuestsChanged?.Invoke(new GameStateWorldQuestsChangedArgs(result.FinishedQuests, result.FailedQuests, new()));

        // Runs after the change event, so the raw updates are handled after listeners have already
        // seen the finished and failed ids.
        HandleQuestUpdates(msg.Updates);
    }

    public static void UpdatePersonalQuests(UpdatePersonalQuestsMessage msg)
    {
        var result = QuestsController.UpdatePersonalQuests(msg);

        PersonalQuestsChanged?.Invoke(new GameStatePersonalQuestsChangedArgs(result.FinishedQuests, result.FailedQuests, new()));

        HandleQuestUpdates(msg.UpdateQuestsMessage.Updates);
    }

    public static void HandleQuestUpdates(UpdateQuestMessage[] messages)
    {
    }

    /// <summary>
    /// A quest is rejected if it is already active or finished, either as a world quest or as a
    /// personal quest of the local player. Otherwise every requirement must pass.
    /// </summary>
    public static bool IsNpcQuestAvailable(QuestData questData)
    {
        if (GameState.ActiveWorldQuests.ContainsKey(questData.Id))
        {
            return false;
        }

        if (GameState.LocalPlayer.Character.Character.ActivePersonalQuest.ContainsKey(questData.Id))
        {
            return false;
        }

        if(GameState.FinishedWorldQuests.Contains(questData.Id))
        {
            return false;
        }

        if(GameState.LocalPlayer.Character.Character.FinishedPersonalQuests.Contains(questData.Id))
        {
            return false;
        }

        if(questData.Requirements != null)
        {
            foreach(var r in questData.Requirements)
            {
                // A fresh context is built for each requirement from world-quest collections only,
                // with no personal ones. The first failing requirement returns false. A null or
                // empty requirement list leaves the quest available.
                if(r.RequirementsMet(new()
                {
                    FinishedQuests = GameState.FinishedWorldQuests,
                    ActiveQuests = GameState.ActiveWorldQuests,
                    GodProgressions = GameState.GodProgression,
                    QuestData = questData,
                    WorldFlags = GameState.WorldFlags
                }) == false)
                {
                    return false;
                }
            }
        }

        return true;
    }
}

/// <summary>
/// Holds the same list instances the caller passed in, not copies, and the fields are public and
/// writable.
/// </summary>
public class GameStatePersonalQuestsChangedArgs
{
    public List<string> FinishedQuests;//ids
    public List<string> FailedQuests;//ids
    public List<string> NewQuests;//ids
    public GameStatePersonalQuestsChangedArgs(List<string> finishedQuests, List<string> failedQuests, List<string> newQuests)
    {
        FinishedQuests = finishedQuests;
        FailedQuests = failedQuests;
        NewQuests = newQuests;
    }
}

public class GameStateWorldQuestsChangedArgs
{
    public List<string> FinishedQuests;
    public List<string> FailedQuests;
    public List<string> NewQuests;
    public GameStateWorldQuestsChangedArgs(List<string> finishedQuests, List<string> failedQuests, List<string> newQuests)
    {
        FinishedQuests = finishedQuests;
        FailedQuests = failedQuests;
        NewQuests = newQuests;
    }
}
