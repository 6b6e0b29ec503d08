/*
 * Quest objective that counts collected items of one item id up to the target amount, and
 * describes itself by that item's translated name.
 */
using Shared.Data;
using Shared.Text;

namespace Shared.Models.Quests.Objectives;

public class PlayerCollectItemsObjective(string itemId, int targetAmount) : QuestObjective(targetAmount)
{
    public readonly string ItemId = itemId;

    public override string GetDescription()
    {
        return $"Collect {ItemDataBase.GetItemDataOrMissing(ItemId).Name.GetTranslation()}";
    }
}
