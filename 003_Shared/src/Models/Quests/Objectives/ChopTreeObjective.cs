/*
 * A quest objective for chopping trees, passing its target amount to the base QuestObjective.
 */
namespace Shared.Models.Quests.Objectives;

public class ChopTreeObjective : QuestObjective
{
    public ChopTreeObjective(int targetAmount) : base(targetAmount)
    {
    }

    public override string GetDescription()
    {
        return "ChopTreeObjective Not implented";
    }
}
