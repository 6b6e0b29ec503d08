/*
 * Maps each quest objective Type to its update and check delegates, filled by AddData and read by
 * GetHandler. A repeated Type reports a warning and is then replaced, so the last registration
 * wins.
 */
using Shared.Models.Quests.Objectives;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public class QuestEventObjectivesHandlersDataBase
{
    private static readonly Dictionary<Type, (QuestObjective.UpdateObjective Update, QuestObjective.CheckObjective Check)>
        QuestEventObjectivesHandlersDataMap = new();

    public static void AddData(Dictionary<Type, (QuestObjective.UpdateObjective Update, QuestObjective.CheckObjective
        Check)> handlersDictionary)
    {
        foreach (var (key, value) in handlersDictionary)
        {
            if (QuestEventObjectivesHandlersDataMap.ContainsKey(key))
                ServerWarningHelper.Warning($"Detected duplicate QuestEventObjectivesHandlers id '{key}'.");
            QuestEventObjectivesHandlersDataMap[key] = value;
        }
    }

    public static (QuestObjective.UpdateObjective Update, QuestObjective.CheckObjective Check) GetHandler(Type type)
    {
        // A Type without handlers throws instead of returning a default, so every objective type
        // must be registered before GetHandler is called for it.
        if (!QuestEventObjectivesHandlersDataMap.TryGetValue(type, out var value))
            throw new Exception($"No quest event objectives handler for type {type}");

        return value;
    }
}
