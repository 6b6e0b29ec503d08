namespace Shared.Models.Quests.Objectives;

/// <summary>
/// One objective of a quest: how many of something it needs. The progress itself is kept in the
/// quest instance, under the objective's id.
/// </summary>
public abstract class QuestObjective
{
    /// <summary>
    /// Advances the objective's progress in the quest instance when a quest event comes in.
    /// </summary>
    public delegate void UpdateObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent);

    /// <summary>
    /// Tells whether the objective is done for the quest instance.
    /// </summary>
    public delegate bool CheckObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective);

    public readonly int TargetAmount;

    protected QuestObjective(int targetAmount)
    {
        TargetAmount = targetAmount;
    }

    public abstract string GetDescription();

    /// <summary>
    /// The progress stored for this objective; an objective not yet started has 0.
    /// </summary>
    public int GetAmount(QuestInstanceModel quest, string objectiveId)
    {
        return quest.ObjectivesState.GetValueOrDefault(objectiveId);
    }
}
