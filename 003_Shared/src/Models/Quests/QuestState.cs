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
    Finished,

    // Objectives done, the quest waits to be ended (turned in).
    CanBeEnded = ObjectivesComplete,
    ReadyToGrade = ObjectivesComplete,
    Complete = ObjectivesComplete,
    Completed = ObjectivesComplete,
    NotStarted = ObjectivesComplete,
}
