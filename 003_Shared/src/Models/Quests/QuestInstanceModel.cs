/*
 * Runtime state of one quest: the quest id, state, parameters and per-objective counts.
 * FromQuestData starts an Active instance with empty counts and no parameters.
 */
using System.Collections.Generic;

namespace Shared.Models.Quests;

public class QuestInstanceModel
{
    public required string QuestId;
    public required Dictionary<string, int> ObjectivesState;
    public QuestState State;
    public QuestParameters Parameters;

    public static QuestInstanceModel FromQuestData(QuestData quest) => new ()
    {
        QuestId = quest.Id,
        State = QuestState.Active,
        ObjectivesState = new Dictionary<string, int>(),
    };
}
