using Microsoft.Xna.Framework;
using Shared.Models.Stats;

namespace Shared.Helpers;

public static class StatsHelper
{
    /// <summary>
    /// Merges two dictionaries of stat modifications together
    /// if dictionary already contains a value for a key, add the other value to it.
    /// </summary>
    public static void MergeStatModifications(Dictionary<string, StatModificationData> targetDic,
        Dictionary<string, StatModificationData> otherDic)
    {
        foreach (KeyValuePair<string, StatModificationData> item in otherDic)
        {
            if (targetDic.ContainsKey(item.Key))
            {
                // StatModificationData is copied out, added to, then written back, so the stored
                // entry is replaced; with a value type, calling Add on the dictionary entry
                // directly would change only a copy.
                StatModificationData other = targetDic[item.Key];
                other.Add(item.Value);
                targetDic[item.Key] = other;
            }
            else
            {
                // Keys only in otherDic are inserted as they are, without a copy.
                targetDic[item.Key] = item.Value;
            }
        }
    }
}
