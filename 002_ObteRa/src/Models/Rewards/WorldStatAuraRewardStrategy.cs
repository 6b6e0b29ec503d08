using System.Text;
using ObteRa.ServerManagers;
using Shared.Data;

namespace ObteRa.Models.Rewards;

/// <summary>
/// The reward puts a world stat aura on the world's stats while it is unlocked.
/// </summary>
public class WorldStatAuraRewardStrategy(WorldStatAuraInfo aura) : IRewardStrategy
{
    public readonly WorldStatAuraInfo Aura = aura;

    public void ApplyReward(Guid? playerCharacterId = null, bool sendToNetwork = true)
    {
        RewardsServerManager.RecalculateWorldStats(sendToNetwork);
    }

    public void GetTextDescription(StringBuilder sb)
    {
        Aura.GetTextDescription(sb);
    }

    public void GetName(StringBuilder sb)
    {
        GetTextDescription(sb);
    }
}
