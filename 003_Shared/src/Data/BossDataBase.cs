/*
 * Keeps boss definitions in a static map keyed by id, replacing each one's text fields with keys
 * built from the id plus a fixed suffix as it is registered; lookups give null for a null or
 * unknown id.
 */
using Shared.Models.Boss;
using Shared.Text;
using DorleZa.Shared.Helpers;

namespace Shared.Data;

public static class BossDataBase
{
    public const string SuffixName = "*boss:name";
    public const string SuffixDespawn = "*boss:despawn";
    public const string SuffixDiscover = "*boss:discover";
    public const string SuffixLocation = "*boss:location";
    public static readonly Dictionary<string, BossData> DataMap = new();

    public static void AddBosses(List<BossData> bossList)
    {
        foreach (BossData data in bossList)
        {
            string id = data.Id;
            // Name is always overwritten, e.g. id "golem" becomes "golem*boss:name"; the two
            // message fields are overwritten only when already set, so a null one stays null.
            data.Name = (StringId)(data.Id + SuffixName);
            if (data.DespawnMessage.HasValue)
            {
                data.DespawnMessage = (StringId)(data.Id + SuffixDespawn);
            }

            if (data.BossDiscoverChatMessage.HasValue)
            {
                data.BossDiscoverChatMessage = (StringId)(data.Id + SuffixDiscover);
            }

            data.LocationName = (StringId)(data.Id + SuffixLocation);

            // A duplicate id keeps the first boss; the later one is dropped with a warning.
            if (!DataMap.TryAdd(id, data))
            {
                ServerWarningHelper.Warning($"Detected duplicate boss id '{id}'.");
            }
        }
    }

    public static BossData? GetBossOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out BossData? data))
        {
            return data;
        }

        return null;
    }
}
