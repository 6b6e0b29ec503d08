/*
 * Keeps dialogue variables in PlayerGameState's three world-flag tables (float, string and bool),
 * indexed by the current GameState.GameDescription.GameId. Every member reads the game id at call
 * time, so changing the current game changes which flags are seen and written. Clear is empty, so
 * these flags outlive clears of the surrounding storage. Values are set and read per type, and
 * CombineAllVariables copies all three tables into caller-supplied dictionaries.
 */
namespace Calratec.Dialogue.Variables;

using Calratec.Dialogue.Storage;
using Calratec.GameModels;

public partial class PlayerWorldFlagsStorage : VariableStorageBehaviour
{
    public override void SetValue(string variableName, bool boolValue)
    {
        // Writing a name under one type leaves any entry with that name in the other two tables,
        // so one name can hold several types at once.
        PlayerGameState.PlayerWorldFlagsBooleans[GameState.GameDescription.GameId][variableName] = boolValue;
    }

    public override void Clear()
    {
        // This one does not clear
    }

    public override bool Contains(string variableName)
    {
        // True if the name exists under any of the three types, whatever type the caller expects.
        return PlayerGameState.PlayerWorldFlagsFloats[GameState.GameDescription.GameId].ContainsKey(variableName)
            || PlayerGameState.PlayerWorldFlagsStrings[GameState.GameDescription.GameId].ContainsKey(variableName)
            || PlayerGameState.PlayerWorldFlagsBooleans[GameState.GameDescription.GameId].ContainsKey(variableName);
    }

    public override void SetAllVariables(Dictionary<string, float> floats, Dictionary<string, string> strings, Dictionary<string, bool> bools, bool clear = true)
    {
        // Clear does nothing here, so existing flags stay and incoming entries only add or
        // overwrite.
        if (clear)
        {
            Clear();
        }

        foreach (var (key, value) in floats)
        {
            PlayerGameState.PlayerWorldFlagsFloats[GameState.GameDescription.GameId][key] = value;
        }

        foreach (var (key, value) in strings)
        {
            PlayerGameState.PlayerWorldFlagsStrings[GameState.GameDescription.GameId][key] = value;
        }

        foreach (var (key, value) in bools)
        {
            PlayerGameState.PlayerWorldFlagsBooleans[GameState.GameDescription.GameId][key] = value;
        }
    }

    public override (Dictionary<string, float>, Dictionary<string, string>, Dictionary<string, bool>) GetAllVariables()
    {
        return (
            PlayerGameState.PlayerWorldFlagsFloats[GameState.GameDescription.GameId],
            PlayerGameState.PlayerWorldFlagsStrings[GameState.GameDescription.GameId],
            PlayerGameState.PlayerWorldFlagsBooleans[GameState.GameDescription.GameId]
        );
    }

    /// <summary>
    /// Looks the name up among the current game's float, string and bool flags, in that order;
    /// false when none holds it as a T.
    /// </summary>
    public override bool TryGetValue<T>(string variableName, out T result)
    {
        Guid gameId = GameState.GameDescription.GameId;
        // A value found with the wrong type falls through to the next table. If "$g_x" holds only
        // the float 3, TryGetValue<bool> fails the float type test and misses in the other two, so
        // it returns false with result at its default. TryGetValue<object> takes the float first.
        if (PlayerGameState.PlayerWorldFlagsFloats[gameId].TryGetValue(variableName, out float floatValue) && floatValue is T floatResult)
        {
            result = floatResult;
            return true;
        }
        if (PlayerGameState.PlayerWorldFlagsStrings[gameId].TryGetValue(variableName, out string? stringValue) && stringValue is T stringResult)
        {
            result = stringResult;
            return true;
        }
        if (PlayerGameState.PlayerWorldFlagsBooleans[gameId].TryGetValue(variableName, out bool boolValue) && boolValue is T boolResult)
        {
            result = boolResult;
            return true;
        }

        result = default!;
        return false;
    }

    public override void SetValue(string variableName, string stringValue)
    {
        PlayerGameState.PlayerWorldFlagsStrings[GameState.GameDescription.GameId][variableName] = stringValue;
    }

    public override void SetValue(string variableName, float floatValue)
    {
        PlayerGameState.PlayerWorldFlagsFloats[GameState.GameDescription.GameId][variableName] = floatValue;
    }

    /// <summary>
    /// Because of how storage works, we can't just give out the dictionary
    /// </summary>
    public void CombineAllVariables(Dictionary<string, float> floatVariables, Dictionary<string, string> stringVariables, Dictionary<string, bool> boolVariables)
    {
        // Copies entries into the caller's dictionaries, overwriting any entry with the same key
        // that is already there.
        foreach (var item in PlayerGameState.PlayerWorldFlagsFloats[GameState.GameDescription.GameId])
        {
            floatVariables[item.Key] = item.Value;
        }

        foreach (var item in PlayerGameState.PlayerWorldFlagsStrings[GameState.GameDescription.GameId])
        {
            stringVariables[item.Key] = item.Value;
        }

        foreach (var item in PlayerGameState.PlayerWorldFlagsBooleans[GameState.GameDescription.GameId])
        {
            boolVariables[item.Key] = item.Value;
        }
    }
}
