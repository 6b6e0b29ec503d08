using ObteRa.Database;
using ObteRa.MessageModels.Dungeons;
using ObteRa.MessageModels.Quests;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Models.Player;
using Shared.Models.Quests;

namespace ObteRa.ServerControllers;

/// <summary>
/// The quests' state as the server keeps it: quests made active, their objectives advanced by the
/// quest events (each kind of objective by its handler), completed once every objective holds,
/// and finished.
/// </summary>
public static class QuestsSController
{
    /// <summary>
    /// Null, and nothing changes, when the quest is already active.
    /// </summary>
    public static QuestInstanceModel? CreateActiveWorldQuest(QuestData quest)
    {
        return CreateActiveQuest(quest, ServerGameState.ActiveWorldQuests);
    }

    public static QuestInstanceModel? CreateActivePersonalQuest(PlayerCharacterModel character, QuestData quest)
    {
        return CreateActiveQuest(quest, character.ActivePersonalQuest);
    }

    private static QuestInstanceModel? CreateActiveQuest(QuestData quest, Dictionary<string, QuestInstanceModel> activeCollection)
    {
        if (activeCollection.ContainsKey(quest.Id))
            return null;

        var instance = QuestInstanceModel.FromQuestData(quest);
        activeCollection[quest.Id] = instance;
        return instance;
    }

    /// <summary>
    /// Advances the objectives of the active quests by the event; a quest whose objectives all
    /// hold becomes Completed. Returns the new state of each quest that the event changed.
    /// </summary>
    public static IEnumerable<UpdateQuestMessage> UpdateQuestInstancesWithEvent(IEnumerable<QuestInstanceModel> quests, object questEvent)
    {
        var updates = new List<UpdateQuestMessage>();
        foreach (var quest in quests)
        {
            if (quest.State != QuestState.Active || QuestsDataBase.GetQuestOrNull(quest.QuestId) is not { } questData)
                continue;

            var before = new Dictionary<string, int>(quest.ObjectivesState);
            var allDone = true;
            foreach (var (objectiveId, objective) in questData.Objectives)
            {
                var (update, check) = QuestEventObjectivesHandlersDataBase.GetHandler(objective.GetType());
                update(quest, objectiveId, objective, questEvent);
                allDone &= check(quest, objectiveId, objective);
            }

            var changed = before.Count != quest.ObjectivesState.Count
                          || quest.ObjectivesState.Any(pair => before.GetValueOrDefault(pair.Key) != pair.Value);
            if (allDone)
                quest.State = QuestState.Completed;
            if (!changed && !allDone)
                continue;

            updates.Add(new UpdateQuestMessage
            {
                QuestId = quest.QuestId,
                State = quest.State,
                ObjectivesState = new Dictionary<string, int>(quest.ObjectivesState),
            });
        }

        return updates;
    }

    /// <summary>
    /// The quest leaves the active quests for the finished ones, and the dungeon it was for (a fetch
    /// quest's) is free for another, without the drops rolled ahead for it, everyone told.
    /// </summary>
    public static bool QuestSetFinished(QuestData questData, QuestInstanceModel quest, Dictionary<string, QuestInstanceModel> activeCollection, HashSet<string> finishedCollection)
    {
        if (!activeCollection.Remove(questData.Id))
            return false;

        quest.State = QuestState.Finished;
        finishedCollection.Add(questData.Id);
        foreach (var location in ServerGameState.DungeonLocations.Values.Where(location => location.QuestId == questData.Id))
        {
            DungeonServerController.ClearQuestTag(location);
            DungeonServerController.ClearPreRolledDrops(location);
            DungeonServerService.Send_DungeonLocationToEveryone(new DungeonLocationMessage { Location = location });
        }

        return true;
    }
}
