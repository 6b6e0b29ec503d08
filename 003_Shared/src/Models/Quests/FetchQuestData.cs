using System.Collections.Generic;
using Shared.Models.Items;

namespace Shared.Models.Quests;

/// <summary>
/// These are quests where the objective is to bring certain items to the citizen.
/// </summary>
public class FetchQuestData
{
    public required List<ItemAmount> FetchItems;
}
