/*
 * An objective to hand in targetAmount of an item; its description gets the item's name through
 * GetItemDataOrMissing and translates it.
 */
using Shared.Data;
using Shared.Text;

namespace Shared.Models.Quests.Objectives;

public class HandInItemObjective(string itemId, int targetAmount) : QuestObjective(targetAmount)
{
    public readonly string ItemId = itemId;

    public override string GetDescription()
    {
        return $"Hand in {ItemDataBase.GetItemDataOrMissing(ItemId).Name.GetTranslation()}";
    }
}
