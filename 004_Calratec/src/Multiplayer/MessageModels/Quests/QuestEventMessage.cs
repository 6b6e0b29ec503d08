/*
 * Declares an empty message class that holds no data.
 */
namespace ObteRa.MessageModels.Quests;

public class QuestEventMessage
{
}
