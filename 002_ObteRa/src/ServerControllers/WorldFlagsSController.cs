using Shared.Models;

namespace ObteRa.ServerControllers;

/// <summary>
/// The world's flags as the server keeps them, by name.
/// </summary>
public static class WorldFlagsSController
{
    /// <summary>
    /// Sets the values given (a null keeps the flag's value; a new flag starts at 0). A static
    /// flag changes only when overriding: false, and nothing changes, otherwise.
    /// </summary>
    public static bool SetFlag(string flagName, int? intValue, float? floatValue, bool overrideStatic)
    {
        ServerGameState.WorldFlags.TryGetValue(flagName, out WorldFlag flag);
        if (flag.IsStatic && !overrideStatic)
            return false;

        flag.IntValue1 = intValue ?? flag.IntValue1;
        flag.FloatValue1 = floatValue ?? flag.FloatValue1;
        ServerGameState.WorldFlags[flagName] = flag;
        return true;
    }
}
