/*
 * Carries the objective type identifier for a quest objective.
 */
namespace Shared.Data.DataModels;

public class QuestObjectiveArgs
{
    public string ObjectiveTypeId;
}
