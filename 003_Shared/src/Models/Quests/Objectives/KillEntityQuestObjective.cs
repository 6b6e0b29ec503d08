/*
 * An objective counting defeats of the entity base with this Guid up to targetAmount; its
 * description uses EntityName as given, untranslated.
 */
namespace Shared.Models.Quests.Objectives;

public class KillEntityQuestObjective(Guid entityBaseGuid, int targetAmount, string entityName) : QuestObjective(targetAmount)
{
    public readonly Guid EntityBaseGuid = entityBaseGuid;
    public readonly string EntityName = entityName;

    public override string GetDescription()
    {
        return $"Defeat {EntityName}";
    }
}
