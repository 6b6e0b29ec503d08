using Shared.Data;
using Shared.Text;

namespace Shared.Models.Quests.Objectives;

/// <summary>
/// Done when the god is discovered; the id "*any*" counts any god.
/// </summary>
public class DiscoverGodObjective(string godId) : QuestObjective(1)
{
    public const string AnyGod = "*any*";
    public readonly string GodId = godId;

    public override string GetDescription()
    {
        return GodId == AnyGod ? "Discover a god" : $"Discover {GodsDataBase.GetGodOrMissing(GodId).Name.GetTranslation()}";
    }
}
