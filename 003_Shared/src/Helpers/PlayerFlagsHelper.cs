/*
 * Reads a character's Flags dictionary by id and reports whether a flag exists or returns one or
 * both of its float values. When the id is absent, it falls back to defaults the caller supplies.
 */
using Shared.Models.Player;

namespace Shared.Helpers;

public static class PlayerFlagsHelper
{
    public static bool HasFlag(PlayerCharacterModel character, string id)
    {
        return character.Flags.ContainsKey(id);
    }

    /// <summary>
    /// Only this getter is an extension method with a default, so GetFlagValue1(id) on a missing
    /// flag returns 0.
    /// </summary>
    public static float GetFlagValue1(this PlayerCharacterModel character, string id, float defaultValue = 0f)
    {
        return character.Flags.TryGetValue(id, out var value) ? value.Value1 : defaultValue;
    }

    public static float GetFlagValue2(PlayerCharacterModel character, string id, float defaultValue)
    {
        return character.Flags.TryGetValue(id, out var value) ? value.Value2 : defaultValue;
    }

    public static (float, float) GetFlagValues(PlayerCharacterModel character, string id, float defaultValue1, float defaultValue2)
    {
        return character.Flags.TryGetValue(id, out var value) ? (value.Value1, value.Value2) : (defaultValue1, defaultValue2);
    }
}
