using ObteRa.Data.DataModels;
using ObteRa.MessageModels;
using ObteRa.Models.Rewards;
using Shared;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Ids;
using Shared.Text;

namespace ObteRa.Data.SharedDataSetups;

public partial class SharedDataSetup
{
    /// <summary>
    /// A reward for each reward id that the data names, by the kind of unlock that names it: a
    /// worship unlock (bought at an altar, told without a note) or a quest's reward (the same), a
    /// philosopher's research at the university, a recipe's scroll (a spell that unlocks it), else the
    /// list of reward ids. Each
    /// carries the name of what names it; a worship unlock's reward also puts on the world stat
    /// aura of its name ("reward:ceres:harvest" the aura "world_aura:worship:harvest") and sets the
    /// world flag of its name that WorldFlagNames holds ("reward:mercury:altar_teleport" the flag
    /// "worship_flag:altar_teleport"), and a god's blessing unlock ("reward:ceres:blessing") unlocks
    /// its blessing ("blessing:ceres").
    /// </summary>
    public static List<RewardData> SetupRewards()
    {
        var rewards = new Dictionary<string, RewardData>();

        void Add(string? id, RewardUnlockType unlockType, StringId name, string? icon, string? worldFlag = null, params IRewardStrategy[] more)
        {
            if (id != null && !rewards.ContainsKey(id))
            {
                rewards[id] = new RewardData { Id = id, Icon = icon ?? "", RewardStrategies = [new UnlockRewardStrategy(id, unlockType, name, worldFlag), ..more] };
            }
        }

        var worldFlags = typeof(WorldFlagNames).GetFields().Select(field => (string)field.GetRawConstantValue()!).ToHashSet();
        foreach (var unlock in WorshipUnlocksDataBase.DataMap.Values)
        {
            var more = new List<IRewardStrategy>();
            string? name = unlock.RewardId?[(unlock.RewardId.IndexOf(':', "reward:".Length) + 1)..];
            if (WorldStatAurasDataBase.GetAuraOrNull("world_aura:worship:" + name) is { } aura)
            {
                more.Add(new WorldStatAuraRewardStrategy(aura));
            }

            if (unlock.RewardId == $"reward:{unlock.GodId}:blessing" && BlessingsDataBase.DataMap.GetValueOrDefault($"blessing:{unlock.GodId}") is { } blessing)
            {
                more.Add(new BlessingRewardStrategy(blessing));
            }

            Add(unlock.RewardId, RewardUnlockType.TownBuildLicense, unlock.Name, unlock.IconId, worldFlags.Contains("worship_flag:" + name) ? "worship_flag:" + name : null, [..more]);
        }

        foreach (var quest in QuestsDataBase.DataMap.Values)
        {
            Add(quest.RewardId, RewardUnlockType.TownBuildLicense, quest.Name, quest.IconId);
        }

        foreach (var recipe in WorkRecipeDataBase.DataMap.Values.Where(recipe => recipe.Output.Type == WorkOrderType.RewardUnlock))
        {
            Add(recipe.Output.CraftedId, RewardUnlockType.University, recipe.Name ?? recipe.Id, recipe.Icon);
        }

        foreach (var item in ItemDataBase.DataMap.Values)
        {
            if (item.Usable?.SpellTypeArgs is UnlockProgressionSpellArgs args)
            {
                Add(args.RewardId, RewardUnlockType.UnlockSpell, item.Name, item.Icon);
            }
        }

        // The ids that only the list of reward ids names (the game checks them, nothing above gives
        // them) are plain unlocks under their own id.
        foreach (var field in typeof(RewardIds).GetFields())
        {
            var id = (string)field.GetRawConstantValue()!;
            Add(id, RewardUnlockType.TownBuildLicense, id, null);
        }

        return rewards.Values.ToList();
    }
}
