/*
 * Keeps dialogue variables in three dictionaries keyed by name, one dictionary for each value
 * type. The setters first remove the name from all three, so each name lives in at most one
 * dictionary, and TryGetValue can check them in turn. Bulk loading goes through the same setters.
 * GetAllVariables returns new dictionaries, so a caller's changes do not reach the stored ones.
 */
namespace Calratec.Dialogue.Storage;

/// <summary>
/// Dialogue variables kept only in memory, for the length of the session: floats, strings and
/// bools by name.
/// </summary>
public class InMemoryVariableStorage : VariableStorageBehaviour
{
    private readonly Dictionary<string, float> _floats = new();
    private readonly Dictionary<string, string> _strings = new();
    private readonly Dictionary<string, bool> _bools = new();

    public override bool TryGetValue<T>(string variableName, out T result)
    {
        // A read succeeds only when the stored value is a T. Asking for int when a float is stored
        // fails and falls through to the other dictionaries, while asking for object matches any
        // stored value.
        if (_floats.TryGetValue(variableName, out float floatValue) && floatValue is T floatResult)
        {
            result = floatResult;
            return true;
        }
        if (_strings.TryGetValue(variableName, out string? stringValue) && stringValue is T stringResult)
        {
            result = stringResult;
            return true;
        }
        if (_bools.TryGetValue(variableName, out bool boolValue) && boolValue is T boolResult)
        {
            result = boolResult;
            return true;
        }

        result = default!;
        return false;
    }

    // A variable holds one type at a time, so setting it drops a value of another type.
    public override void SetValue(string variableName, string stringValue)
    {
        Remove(variableName);
        _strings[variableName] = stringValue;
    }

    public override void SetValue(string variableName, float floatValue)
    {
        Remove(variableName);
        _floats[variableName] = floatValue;
    }

    public override void SetValue(string variableName, bool boolValue)
    {
        Remove(variableName);
        _bools[variableName] = boolValue;
    }

    public override void Clear()
    {
        _floats.Clear();
        _strings.Clear();
        _bools.Clear();
    }

    public override bool Contains(string variableName) =>
        _floats.ContainsKey(variableName) || _strings.ContainsKey(variableName) || _bools.ContainsKey(variableName);

    public override void SetAllVariables(Dictionary<string, float> floats, Dictionary<string, string> strings, Dictionary<string, bool> bools, bool clear = true)
    {
        // With clear false, incoming values overwrite names already held, and a name can change
        // type: a stored bool "met" becomes a string if strings holds "met".
        if (clear)
        {
            Clear();
        }

        // Order matters when a name appears in more than one input dictionary. Floats are set
        // first, then strings, then bools, and each setter removes the other types, so the bool
        // survives.
        foreach (var (key, value) in floats)
        {
            SetValue(key, value);
        }
        foreach (var (key, value) in strings)
        {
            SetValue(key, value);
        }
        foreach (var (key, value) in bools)
        {
            SetValue(key, value);
        }
    }

    /// <summary>
    /// The dictionaries are copied shallowly; string values are shared, which is harmless because
    /// strings are immutable.
    /// </summary>
    public override (Dictionary<string, float>, Dictionary<string, string>, Dictionary<string, bool>) GetAllVariables() =>
        (new(_floats), new(_strings), new(_bools));

    /// <summary>
    /// Copies the variables into the caller's dictionaries, overwriting entries of the same name.
    /// </summary>
    public void CombineAllVariables(Dictionary<string, float> floatVariables, Dictionary<string, string> stringVariables, Dictionary<string, bool> boolVariables)
    {
        // Caller entries whose names are absent here are kept. The caller's dictionaries can end
        // up holding one name under more than one type, because nothing is removed from them.
        foreach (var (key, value) in _floats)
        {
            floatVariables[key] = value;
        }
        foreach (var (key, value) in _strings)
        {
            stringVariables[key] = value;
        }
        foreach (var (key, value) in _bools)
        {
            boolVariables[key] = value;
        }
    }

    /// <summary>
    /// Every setter uses this to keep each name unique across the three types.
    /// </summary>
    private void Remove(string variableName)
    {
        _floats.Remove(variableName);
        _strings.Remove(variableName);
        _bools.Remove(variableName);
    }
}
