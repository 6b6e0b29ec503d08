/*
 * Carries a quest id, an item id with an amount, and a flag asking to try finishing the quest too.
 */
namespace ObteRa.MessageModels.Quests;

public class TryPerformHandInObjectiveMessage
{
    public string QuestId;
    public string ItemId;
    public int Amount;
    public bool TryFinishQuest;
}
