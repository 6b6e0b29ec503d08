/*
 * Wraps a string-to-string dictionary of settings and reads typed values out of it, handing
 * number, vector and sprite parsing to ParseHelper. Each getter takes a default that is returned
 * when the key is absent and, for most types, when its text does not parse. The Set overloads
 * write with the invariant culture so the getters read the values back, and ParseFromFile fills a
 * fresh instance from key=value lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers;

public class Parameters : IParameters
{
    /// <summary>
    /// Exposed directly, so callers can read and write it without going through Set.
    /// </summary>
    public Dictionary<string, string> Dictionary { get; }

    public Parameters(int capacity = 16)
    {
        Dictionary = new Dictionary<string, string>(capacity, StringComparer.Ordinal);
    }

    /// <summary>
    /// Wraps the given dictionary without copying it, so changes through either reference are seen
    /// by both.
    /// </summary>
    public Parameters(Dictionary<string, string> dict)
    {
        Dictionary = dict;
    }
    
    /// <summary>
    /// Copies the pairs, so the new instance can change without touching the source.
    /// </summary>
    public Parameters(Parameters parameters)
    {
        Dictionary = new Dictionary<string, string>(parameters.Dictionary);
    }

    public int GetInt(string key, int def = 0)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.ParseInt(content, def);
        }

        return def;
    }

    public bool TryGetInt(string key, out int value)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.TryParseInt(content, out value);
        }

        // A missing key reports false with 0; a present but unparsable value also reports false,
        // with value set by ParseHelper.
        value = 0;
        return false;
    }

    public long GetLong(string key, long def = 0L)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.ParseLong(content, def);
        }

        return def;
    }

    public bool TryGetLong(string key, out long value)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.TryParseLong(content, out value);
        }

        value = 0L;
        return false;
    }

    public float GetFloat(string key, float def = 0f)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.ParseFloat(content, def);
        }

        return def;
    }

    public double GetDouble(string key, double def = 0d)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.ParseDouble(content, def);
        }

        return def;
    }

    public bool GetBool(string key, bool def = false)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.ParseBool(content, def);
        }

        return def;
    }

    [return: NotNullIfNotNull(nameof(def))]
    public string? GetString(string key, string? def = null)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return content;
        }

        return def;
    }

    /// <summary>
    /// Empty or whitespace-only text becomes null, whether it is stored or comes from def; a stored
    /// "  " yields null.
    /// </summary>
    public string? GetStringNullIfEmpty(string key, string? def = null)
    {
        var content = GetString(key, def);
        if (string.IsNullOrWhiteSpace(content))
        {
            return null;
        }

        return content;
    }

    public Guid GetGuid(string key, Guid def = default)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            if (Guid.TryParse(content, out var newGuid))
            {
                return newGuid;
            }
        }

        return def;
    }

    public Guid? GetGuidOrNull(string key, Guid? def = null)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            if (Guid.TryParse(content, out var newGuid))
            {
                return newGuid;
            }
        }

        return def;
    }

    /// <summary>
    /// A present key is parsed with Vector2.Zero as fallback rather than def, so unparsable text
    /// yields (0,0); only an absent key yields def.
    /// </summary>
    public Vector2? GetVector2Nullable(string key, Vector2? def = null)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.ParseVector2(content, default);
        }

        return def;
    }

    public Vector2 GetVector2(string key, Vector2 def = default)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.ParseVector2(content, def);
        }

        return def;
    }

    /// <summary>
    /// Null comes back only when the key is absent; present text that does not parse yields def.
    /// </summary>
    public Vector2? GetVector2OrNull(string key, Vector2 def = default)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.ParseVector2(content, def);
        }

        return null;
    }

    public Vector3 GetVector3(string key, Vector3 def = default)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.ParseVector3(content, def);
        }

        return def;
    }

    public T GetEnum<T>(string key, T def = default)
        where T : struct, Enum
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            // With ignoreCase, a member name in any casing matches, and Enum.TryParse also accepts
            // numeric text; anything else falls back to def.
            if (Enum.TryParse<T>(content, ignoreCase: true, out var ret))
            {
                return ret;
            }
        }

        return def;
    }

    public SpriteSheet GetSprite(string key)
    {
        if (Dictionary.TryGetValue(key, out var content))
        {
            return ParseHelper.ParseSpriteSheet(content);
        }

        return Content.UndefinedSprite;
    }
    
    /// <summary>
    /// Keys already present keep their value; only keys new to this instance are taken from
    /// parameters.
    /// </summary>
    public void AddWithoutOverwrite(IParameters parameters)
    {
        foreach (var param in parameters.Dictionary)
        {
            Dictionary.TryAdd(param.Key, param.Value);
        }
    }
    
    public void Set(string key, string value)
    {
        Dictionary[key] = value;
    }

    public void Set(string key, float value)
    {
        // The invariant culture keeps '.' as the decimal separator, matching GetFloat's parsing:
        // 1.5f is stored as "1.5" in every locale.
        Dictionary[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public void Set(string key, int value)
    {
        Dictionary[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public void Set(string key, bool value)
    {
        // bool.ToString writes "True" or "False", which ParseBool reads back because it ignores
        // case.
        Dictionary[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public void Set(string key, Enum value)
    {
        Dictionary[key] = value.ToString();
    }

    public void Set(string key, Guid value)
    {
        Dictionary[key] = value.ToString();
    }

    public void AddOrOverwrite(IParameters parameters)
    {
        foreach (var param in parameters.Dictionary)
        {
            Dictionary[param.Key] = param.Value;
        }
    }

    public void AddOrOverwrite(Dictionary<string, string> parameters)
    {
        foreach (var (key, value) in parameters)
        {
            Dictionary[key] = value;
        }
    }
    
    public static Parameters ParseFromFile(string filePath)
    {
        var parameters = new Parameters();

        var lines = System.IO.File.ReadAllLines(filePath);
        foreach (var line in lines)
        {
            // Only an empty line or one whose first character is '#' is skipped; leading spaces
            // before '#' make it an ordinary line.
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }

            // The split is at the first '=', so "a=b=c" gives key "a" and value "b=c"; neither
            // part is trimmed, so "a = 1" stores key "a " and value " 1".
            var indexOfEqual = line.IndexOf('=');

            if (indexOfEqual == -1)
                continue;

            var key = line.Substring(0, indexOfEqual);
            var value = line[(indexOfEqual + 1)..];
            // Indexer assignment lets a later line with the same key replace an earlier one.
            parameters.Dictionary[key] = value;
        }
        
        return parameters;
    }

    public override bool Equals(object? obj)
    {
        // Equal counts plus no pair of this dictionary missing from the other means both hold the
        // same keys with the same values, in any order. Values compare as strings, so "1.0" and
        // "1" differ.
        return obj is Parameters parameters
               && Dictionary.Count == parameters.Dictionary.Count
               && !Dictionary.Except(parameters.Dictionary).Any();
    }
}
