using System.Text;
using ObteRa.ServerManagers;
using Shared.Models.Gods;
using Shared.Text;

namespace ObteRa.Models.Rewards;

/// <summary>
/// The reward unlocks a blessing, which the players may then take at an altar.
/// </summary>
public class BlessingRewardStrategy(Blessing blessing) : IRewardStrategy
{
    public void ApplyReward(Guid? playerCharacterId = null, bool sendToNetwork = true)
    {
        GodsServerManager.UnlockBlessing(blessing.Id, sendToNetwork);
    }

    public void GetTextDescription(StringBuilder sb)
    {
        blessing.GetDescriptionText(sb, default);
    }

    public void GetName(StringBuilder sb)
    {
        sb.Append(blessing.Name.GetTranslation());
    }
}
