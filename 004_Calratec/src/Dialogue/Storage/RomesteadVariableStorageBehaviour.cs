/*
 * Routes dialogue variables by name prefix. Names starting with "$g_" go to the per-game
 * world-flag storage, other names starting with "$" go to in-memory storage, and SetValue,
 * Contains and TryGetValue throw ArgumentException for any other name. Reads and writes reach only
 * the one store their prefix selects. GetAllVariables instead merges both stores into fresh
 * dictionaries. SetAllVariables splits the incoming dictionaries by the same prefix rule before
 * passing each part to its store.
 */
namespace Calratec.Dialogue.Storage;

using System.Linq;
using Calratec.Dialogue.Variables;

public class RomesteadVariableStorageBehaviour : VariableStorageBehaviour
{
    /// <summary>
    /// Holds the "$g_" names; these flags belong to the current game and are not emptied by Clear.
    /// </summary>
    private readonly PlayerWorldFlagsStorage _playerWorldFlags = new();
    private readonly InMemoryVariableStorage _inMemoryVariableStorage = new();

    private const string InvalidVariableNameMessage = " is not a valid variable name: Variable names must start with a '$'";        

    public override void SetValue(string variableName, bool boolValue)
    {
        // "$g_" must be tested before "$", because every "$g_" name also starts with "$". For
        // example, "$g_door" goes to the world flags, "$count" goes to memory, and "count" throws.
        if (variableName.StartsWith("$g_"))
        {
            _playerWorldFlags.SetValue(variableName, boolValue);
        }
        else if (variableName.StartsWith("$"))
        {
            _inMemoryVariableStorage.SetValue(variableName, boolValue);
        }
        else
        {
            throw new ArgumentException(variableName + InvalidVariableNameMessage);
        }
    }

    public override void Clear()
    {
        _inMemoryVariableStorage.Clear();
        // The world-flag store's Clear does nothing, so only in-memory values are emptied here.
        _playerWorldFlags.Clear();
    }

    public override bool Contains(string variableName)
    {
        // A name without a leading "$" throws here rather than returning false.
        if (variableName.StartsWith("$g_"))
        {
            return _playerWorldFlags.Contains(variableName);
        }
        else if (variableName.StartsWith("$"))
        {
            return _inMemoryVariableStorage.Contains(variableName);
        }
        else
        {
            throw new ArgumentException(variableName + InvalidVariableNameMessage);
        }
    }

    public override void SetAllVariables(Dictionary<string, float> floats, Dictionary<string, string> strings, Dictionary<string, bool> bools, bool clear = true)
    {
        // Each store receives only the variables that its prefix routes to it.
        static Dictionary<string, T> Routed<T>(Dictionary<string, T> variables, bool toWorldFlags) =>
            variables.Where(v => v.Key.StartsWith("$g_") == toWorldFlags).ToDictionary(v => v.Key, v => v.Value);
        // With clear set to true, only the in-memory store actually empties, since the world-flag
        // store's Clear does nothing.
        _inMemoryVariableStorage.SetAllVariables(Routed(floats, false), Routed(strings, false), Routed(bools, false), clear);
        _playerWorldFlags.SetAllVariables(Routed(floats, true), Routed(strings, true), Routed(bools, true), clear);
    }

    public override (Dictionary<string, float>, Dictionary<string, string>, Dictionary<string, bool>) GetAllVariables()
    {
        var floatVariables = new Dictionary<string, float>();
        var stringVariables = new Dictionary<string, string>();
        var boolVariables = new Dictionary<string, bool>();

        // Both stores copy into the fresh dictionaries. World flags are copied second, so they win
        // on any shared key.
        _inMemoryVariableStorage.CombineAllVariables(floatVariables, stringVariables, boolVariables);
        _playerWorldFlags.CombineAllVariables(floatVariables, stringVariables, boolVariables);

        return (floatVariables, stringVariables, boolVariables);
    }

    public override bool TryGetValue<T>(string variableName, out T result)
    {
        if (variableName.StartsWith("$g_"))
        {
            return _playerWorldFlags.TryGetValue(variableName, out result);
        }
        else if (variableName.StartsWith("$"))
        {
            return _inMemoryVariableStorage.TryGetValue(variableName, out result);
        }
        else
        {
            throw new ArgumentException(variableName + InvalidVariableNameMessage);
        }
    }

    public override void SetValue(string variableName, string stringValue)
    {
        if (variableName.StartsWith("$g_"))
        {
            _playerWorldFlags.SetValue(variableName, stringValue);
        }
        else if (variableName.StartsWith("$"))
        {
            _inMemoryVariableStorage.SetValue(variableName, stringValue);
        }
        else
        {
            throw new ArgumentException(variableName + InvalidVariableNameMessage);
        }
    }

    public override void SetValue(string variableName, float floatValue)
    {
        if (variableName.StartsWith("$g_"))
        {
            _playerWorldFlags.SetValue(variableName, floatValue);
        }
        else if (variableName.StartsWith("$"))
        {
            _inMemoryVariableStorage.SetValue(variableName, floatValue);
        }
        else
        {
            throw new ArgumentException(variableName + InvalidVariableNameMessage);
        }
    }
}
