/*
 * Like the hand-in objective, its description translates the name found through
 * GetItemDataOrMissing, but it adds "at an altar".
 */
using Shared.Data;
using Shared.Text;

namespace Shared.Models.Quests.Objectives;

public class OfferItemQuestObjective(string itemId, int targetAmount) : QuestObjective(targetAmount)
{
    public readonly string ItemId = itemId;

    public override string GetDescription()
    {
        return $"Offer {ItemDataBase.GetItemDataOrMissing(ItemId).Name.GetTranslation()} at an altar";
    }
}
