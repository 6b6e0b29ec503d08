/*
 * Abstract base that implements Yarn's IVariableStorage by declaring each member abstract. This
 * lets dialogue variables live in different backing stores, such as the prefix-routing storage and
 * the per-game world-flag storage.
 */
namespace Calratec.Dialogue.Storage;

using Yarn;

public abstract class VariableStorageBehaviour : IVariableStorage
{
    public abstract bool TryGetValue<T>(string variableName, out T result);

    public abstract void SetValue(string variableName, string stringValue);

    public abstract void SetValue(string variableName, float floatValue);

    public abstract void SetValue(string variableName, bool boolValue);

    public abstract void Clear();

    public abstract bool Contains(string variableName);

    public abstract void SetAllVariables(Dictionary<string, float> floats, Dictionary<string, string> strings, Dictionary<string, bool> bools, bool clear = true);

    public abstract (Dictionary<string, float>, Dictionary<string, string>, Dictionary<string, bool>) GetAllVariables();
}
