/*
 * Describes a reward as an icon plus a list of reward strategies. It turns those strategies into
 * tooltip text or a comma-separated name by having each one write into a shared StringBuilder.
 */
using System.Text;
using ObteRa.Models.Rewards;

namespace ObteRa.Data.DataModels;

public class RewardData
{
    public string? Id;
    public string Icon = "";
    public IRewardStrategy[] RewardStrategies = [];

    /// <summary>
    /// Starts with a newline and puts one newline between strategies but none after the last, so
    /// three strategies give newline, A, newline, B, newline, C. An empty list returns a fixed
    /// error marker instead.
    /// </summary>
    public string GetTooltipText()
    {
        if (RewardStrategies.Length == 0)
        {
            const string errorText = "ERROR_NO_REWARD_STRATEGIES";
            return errorText;
        }

        var sb = new StringBuilder();
        sb.Append('\n');

        for (var i = 0; i < RewardStrategies.Length - 1; i++)
        {
            RewardStrategies[i].GetTextDescription(sb);
            sb.Append('\n');
        }

        RewardStrategies[^1].GetTextDescription(sb);

        return sb.ToString();
    }

    /// <summary>
    /// Appends to the caller's builder rather than returning a string. Names are joined with a
    /// comma and space, and nothing is appended for an empty list.
    /// </summary>
    public void GetName(StringBuilder sb)
    {
        if (RewardStrategies.Length == 0)
        {
            return;
        }

        var isFirst = true;

        foreach (var rewardStrategy in RewardStrategies)
        {
            if (isFirst)
            {
                isFirst = false;
            }
            else
            {
                sb.Append(", ");
            }

            rewardStrategy.GetName(sb);
        }
    }
}
