using System.Collections.Generic;
using Shared.Models.Quests.Objectives;
using Shared.Text;

namespace Shared.Models.Quests;

public class QuestData
{
    public required string Id;
    public required StringId Name;
    public required StringId? Description;
    public string IconId;
    public string AssociatedGodId;
    public bool AutomaticTurnIn;
    public QuestType QuestType;
    public FetchQuestData FetchQuest;
    public string QuestTargetDungeonRoomId;
    public string QuestTargetBoss;
    public List<IQuestRequirement> Requirements;
    /// <summary>
    /// Each objective is paired with the id of the entity it targets.
    /// </summary>
    public required List<(string targetEntityId, QuestObjective objective)> Objectives;
    public string RewardId;
    /// <summary>
    /// A quest is Repeatable if it can be picked up and completed repeatedly.
    /// Once a quest is non-repeatable, it still requires the required <see cref="Requirements"/> to be Active/Done etc.
    /// for it to be available.
    /// </summary>
    public bool Repeatable;
    /// <summary>
    /// What recipes should the player have unlocked after completing this quest?
    /// </summary>
    public string[] RewardPlayerCraftingRecipeIds;
    public bool AutoTrackWhenAdded;
}
