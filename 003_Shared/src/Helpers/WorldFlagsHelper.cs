/*
 * Reads world flags from a dictionary keyed by id. A flag counts as present whatever its values,
 * and the getters return its first float or int value, or the given default when the id is absent.
 */
using Shared.Models;

namespace Shared.Helpers;

public static class WorldFlagsHelper
{
    public static bool HasFlag(Dictionary<string, WorldFlag> worldFlags, string id)
    {
        return worldFlags.ContainsKey(id);
    }

    public static float GetFloatValue(Dictionary<string, WorldFlag> worldFlags, string id, float defaultValue)
    {
        return worldFlags.TryGetValue(id, out WorldFlag worldFlag) ? worldFlag.FloatValue1 : defaultValue;
    }

    public static int GetIntValue(Dictionary<string, WorldFlag> worldFlags, string id, int defaultValue)
    {
        return worldFlags.TryGetValue(id, out WorldFlag worldFlag) ? worldFlag.IntValue1 : defaultValue;
    }
}
