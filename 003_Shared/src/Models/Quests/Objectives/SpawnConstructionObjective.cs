/*
 * Quest objective that counts placements of one construction up to the target amount, and
 * describes itself by that construction's translated name.
 */
using Shared.Data;
using Shared.Text;

namespace Shared.Models.Quests.Objectives;

public class SpawnConstructionObjective(int targetAmount, string constructionId) : QuestObjective(targetAmount)
{
    public readonly string ConstructionId = constructionId;

    public override string GetDescription()
    {
        return $"Place {ConstructionDataBase.GetConstructionOrMissing(ConstructionId).Name.GetTranslation()}";
    }
}
