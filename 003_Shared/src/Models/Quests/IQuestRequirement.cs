using Shared.Models.Player;

namespace Shared.Models.Quests;

/// <summary>
/// Implementations decide from the passed snapshot alone whether a quest may be offered or started.
/// </summary>
public interface IQuestRequirement
{
    public bool RequirementsMet(QuestRequirementsMetArgs args);
}

/// <summary>
/// A struct holding references: the collections are shared with the caller, not copied, and are
/// null unless assigned.
/// </summary>
public struct QuestRequirementsMetArgs
{
    public QuestData QuestData;
    /// <summary>
    /// Active quests of the player.
    /// </summary>
    public Dictionary<string, QuestInstanceModel> ActiveQuests;
    /// <summary>
    /// Completed quests of the player.
    /// </summary>
    public HashSet<string> FinishedQuests;
    /// <summary>
    /// Keyed by string ids, so a lookup with an unknown id finds nothing rather than a default
    /// entry.
    /// </summary>
    public Dictionary<string, Gods.GodProgression> GodProgressions;
    public Dictionary<string, WorldFlag> WorldFlags;
}
