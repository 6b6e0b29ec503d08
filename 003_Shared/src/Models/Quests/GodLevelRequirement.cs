/*
 * Passes a quest requirement when the args hold a progression for the given god id whose Level is
 * at least the required level; a god with no progression entry fails.
 */
using Shared.Models.Gods;

namespace Shared.Models.Quests;

public class GodLevelRequirement : IQuestRequirement
{
    private readonly string _godId;
    private readonly int _godLevel;

    public GodLevelRequirement(string godId, int godLevel)
    {
        _godId = godId;
        _godLevel = godLevel;
    }
    
    public bool RequirementsMet(QuestRequirementsMetArgs args)
    {
        if (!args.GodProgressions.TryGetValue(_godId, out var progression))
        {
            return false;
        }
        return progression.Level >= _godLevel;
    }
}
