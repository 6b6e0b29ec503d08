/*
 * Copies and merges string-to-string parameter dictionaries, passing a null source through or
 * ignoring it instead of throwing.
 */
using System.Collections.Generic;

namespace DorleZa.Shared.Helpers;

public static class ParameterExtensions
{
    /// <summary>
    /// Null in gives null out; otherwise a new dictionary holds the same pairs, so later edits to
    /// either side stay apart.
    /// </summary>
    public static Dictionary<string, string>? Copy(this Dictionary<string, string>? parameters)
    {
        if (parameters == null)
            return parameters;

        return new Dictionary<string, string>(parameters);
    }
    
    public static void CopyParameters(this Dictionary<string, string> parameters, Dictionary<string, string>? otherParameters)
    {
        if (otherParameters == null)
            return;

        foreach (var (key, value) in otherParameters)
        {
            // Existing keys are overwritten, unlike CopyUndefinedParameters, whose TryAdd keeps
            // them: with {a=1} and other {a=2}, this gives a=2 and that keeps a=1.
            parameters[key] = value;
        }
    }
    
    public static void CopyUndefinedParameters(this Dictionary<string, string> parameters, Dictionary<string, string>? otherParameters)
    {
        if (otherParameters == null)
            return;

        foreach (var (key, value) in otherParameters)
        {
            parameters.TryAdd(key, value);
        }
    }
}
