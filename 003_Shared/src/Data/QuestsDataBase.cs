using Shared.Models.Quests;
using DorleZa.Shared.Helpers;

namespace Shared.Data;

/// <summary>
/// Quests keyed by id; GetQuestOrMissing falls back to a placeholder without objectives.
/// </summary>
public static class QuestsDataBase
{
    public static readonly Dictionary<string, QuestData> DataMap = new();

    public static readonly QuestData MissingData = new()
    {
        Id = "error:id_not_found",
        Name = "Ui_Error",
        Description = null,
        Objectives = []
    };

    /// <summary>
    /// The last entry for an id wins; an earlier one is reported.
    /// </summary>
    public static void AddQuests(List<QuestData> quests)
    {
        foreach (var data in quests)
        {
            if (DataMap.ContainsKey(data.Id))
                ServerWarningHelper.Warning($"Detected duplicate quest id '{data.Id}'.");
            DataMap[data.Id] = data;
        }
    }

    public static QuestData GetQuestOrMissing(string? id) => GetQuestOrNull(id) ?? MissingData;

    public static QuestData? GetQuestOrNull(string? id)
    {
        return id != null && DataMap.TryGetValue(id, out var data) ? data : null;
    }

    public static IEnumerable<QuestData> GetAllQuestsOfType(QuestType type)
    {
        return DataMap.Values.Where(quest => quest.QuestType == type);
    }
}
