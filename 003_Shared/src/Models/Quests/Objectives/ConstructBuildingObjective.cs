/*
 * A quest objective with a target of one that keeps the building type id; its description is
 * "Construct" plus the translated building name.
 */
using Shared.Text;

namespace Shared.Models.Quests.Objectives;

public class ConstructBuildingObjective(string buildingTypeId, StringId buildingName) : QuestObjective(1)
{
    public readonly string BuildingTypeId = buildingTypeId;
    public readonly StringId BuildingName = buildingName;

    public override string GetDescription()
    {
        return $"Construct {BuildingName.GetTranslation()}";
    }
}
