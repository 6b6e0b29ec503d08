/*
 * A quest requirement that is met only when the given quest id is among the args' finished quests.
 */
namespace Shared.Models.Quests;

public class PreQuestRequirement : IQuestRequirement
{
    private readonly string _questId;

    public PreQuestRequirement(string questId)
    {
        _questId = questId;
    }

    public bool RequirementsMet(QuestRequirementsMetArgs args)
    {
        return args.FinishedQuests.Contains(_questId);
    }
}
