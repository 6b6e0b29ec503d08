/*
 * Appends each reward strategy's text description to the builder, separated by newlines, and
 * appends nothing when there are no strategies.
 */
using System.Text;
using ObteRa.Data.DataModels;

namespace Calratec.Text;

public static class RewardDataText
{
    public static void GetDescriptionText(this RewardData reward, StringBuilder sb)
    {
        if (reward.RewardStrategies.Length == 0)
        {
            return;
        }
        
        var b = false;
        foreach (var strategy in reward.RewardStrategies)
        {
            if (b)
            {
                sb.Append('\n');
            }

            b = true;
            strategy.GetTextDescription(sb);
        }
    }
}
