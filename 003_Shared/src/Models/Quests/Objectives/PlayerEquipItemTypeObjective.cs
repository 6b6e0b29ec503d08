/*
 * Quest objective with a target of one, met by equipping an item of the given equipment type,
 * which the description names.
 */
using Shared.Models.Items;

namespace Shared.Models.Quests.Objectives;

public class PlayerEquipItemTypeObjective(EquipmentType equipmentType) : QuestObjective(1)
{
    public readonly EquipmentType EquipmentType = equipmentType;

    public override string GetDescription()
    {
        return $"Equip a {EquipmentType}";
    }
}
