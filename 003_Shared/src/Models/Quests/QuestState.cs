namespace Shared.Models.Quests;

/// <summary>
/// Implicit values from zero; Active is what an unset state reads as, and reordering changes stored
/// meaning.
/// </summary>
public enum QuestState
{
    Active,
    ObjectivesComplete,
    Failed,
    Finished
}
