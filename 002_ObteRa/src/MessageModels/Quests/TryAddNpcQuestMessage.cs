/*
 * Names a quest, by its string id, that should be tried for adding.
 */
namespace ObteRa.MessageModels.Quests;

public class TryAddNpcQuestMessage
{
    public string QuestId;
}
