using Shared.Models.Quests;

namespace ObteRa.MessageModels.Quests;

/// <summary>
/// Quests that became active.
/// </summary>
public class AddQuestsMessage
{
    public QuestInstanceModel[] QuestInstances = [];
}

/// <summary>
/// Changes to active quests.
/// </summary>
public class UpdateQuestsMessage
{
    public UpdateQuestMessage[] Updates = [];
}

/// <summary>
/// A quest's new state and the progress of its objectives.
/// </summary>
public class UpdateQuestMessage
{
    public string QuestId = string.Empty;
    public QuestState State;
    public Dictionary<string, int> ObjectivesState = new();
}

/// <summary>
/// A request to turn in a quest of the kind given.
/// </summary>
public class FinishQuestMessage
{
    public string QuestId = string.Empty;
    public QuestType Type;
}
