/*
 * Quest objective that counts raid victories up to the target amount.
 */
namespace Shared.Models.Quests.Objectives;

public class RaidVictoryObjective(int targetAmount) : QuestObjective(targetAmount)
{
    public override string GetDescription()
    {
        return "Win against a raid";
    }
}
