using System.Diagnostics.CodeAnalysis;
using Shared.Analytics;

namespace Shared.Text;

/// <summary>
/// Global lookup of localized text. Missing keys show up as visible markers instead of throwing.
/// </summary>
public static class StringDefinitions
{
    /// <summary>
    /// The ordinal comparer makes key lookups case-sensitive and culture-independent.
    /// </summary>
    public static readonly Dictionary<string, StringDefinition> Strings = new(StringComparer.Ordinal);
    public static string? CurrentLanguageCode;

    public static string GetString(string key)
    {
        // A null or empty key gives a fixed marker. An unknown key gives the key in angle
        // brackets, so "Ui_Foo" shows as "<Ui_Foo>".
        if (string.IsNullOrEmpty(key)) return "<key_not_set>";
        if (!Strings.TryGetValue(key, out StringDefinition result)) return $"<{key}>";

        return result.Text;
    }
    
    public static bool TryGetString(string key, [NotNullWhen(true)] out string? val)
    {
        if (Strings.TryGetValue(key, out StringDefinition result))
        {
            val = result.Text;
            return true;
        }

        val = null;
        return false;
    }

    /// <summary>
    /// If the placeholders don't fit the arguments (for example "{1}" with only one argument), the
    /// key, arguments, format text and language are reported to analytics, and "ERROR" is returned
    /// instead of throwing.
    /// </summary>
    public static string GetFormatString(string key, string arg1)
    {
        string format = GetString(key);
        try
        {
            return string.Format(format, arg1);
        }
        catch (Exception)
        {
            AnalyticsManager.TrackError($"{nameof(StringDefinitions)}: Faulty format string at {key}. Expected 1 argument. {arg1} '{format}' '{Shared.Text.StringDefinitions.CurrentLanguageCode}'");
            return "ERROR";
        }
    }
    
    public static string GetFormatString(string key, string arg1, string arg2)
    {
        string format = GetString(key);
        try
        {
            return string.Format(format, arg1, arg2);
        }
        catch (Exception)
        {
            AnalyticsManager.TrackError($"{nameof(StringDefinitions)}: Faulty format string at {key}. Expected 2 arguments. {arg1}, {arg2} '{format}' '{Shared.Text.StringDefinitions.CurrentLanguageCode}'");
            return "ERROR";
        }
    }
    
    public static string GetFormatString(string key, string arg1, string arg2, string arg3)
    {
        string format = GetString(key);
        try
        {
            return string.Format(format, arg1, arg2, arg3);
        }
        catch (Exception)
        {
            AnalyticsManager.TrackError($"{nameof(StringDefinitions)}: Faulty format string at {key}. Expected 3 arguments. {arg1}, {arg2}, {arg3} '{format}' '{Shared.Text.StringDefinitions.CurrentLanguageCode}'");
            return "ERROR";
        }
    }
}

public struct StringDefinition
{
	public string Text;

	public StringDefinition(string text)
	{
		this.Text = text;
	}
}
