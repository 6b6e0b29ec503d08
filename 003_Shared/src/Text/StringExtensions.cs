/*
 * Extension methods that let a StringId or a plain string key fetch its text through
 * StringDefinitions.GetString. The formatting overloads repeat the GetFormatString pattern: on a
 * format failure they report the key and arguments, without the language code, and return "ERROR".
 */
using Shared.Analytics;

namespace Shared.Text;

public static class StringExtensions
{
    /// <summary>
    /// An Id of null passes straight to GetString and comes back as "&lt;key_not_set&gt;".
    /// </summary>
    public static string GetTranslation(this StringId translationKey)
    {
        return Shared.Text.StringDefinitions.GetString(translationKey.Id);
    }

    /// <summary>
    /// The same for a text key held as a plain string.
    /// </summary>
    public static string GetTranslation(this string translationKey)
    {
        return Shared.Text.StringDefinitions.GetString(translationKey);
    }

    /// <summary>
    /// A missing key formats to its "&lt;key&gt;" marker without error.
    /// </summary>
    public static string GetTranslation(this StringId translationKey, string arg1)
    {
        var format = GetTranslation(translationKey);
        try
        {
            return string.Format(format, arg1);
        }
        catch (Exception)
        {
            AnalyticsManager.TrackError($"{nameof(StringDefinitions)}: Faulty format string at {translationKey.Id}. Expected 1 argument. {arg1}");
            return "ERROR";
        }
    }
    
    /// <summary>
    /// Takes objects, which string.Format writes with the current culture, so a number's text
    /// follows that culture.
    /// </summary>
    public static string GetTranslation(this StringId translationKey, object arg1, object arg2)
    {
        var format = GetTranslation(translationKey);
        try
        {
            return string.Format(format, arg1, arg2);
        }
        catch (Exception)
        {
            AnalyticsManager.TrackError($"{nameof(StringDefinitions)}: Faulty format string at {translationKey.Id}. Expected 2 arguments. {arg1}, {arg2}");
            return "ERROR";
        }
    }
    
    public static string GetTranslation(this StringId translationKey, string arg1, string arg2, string arg3)
    {
        var format = GetTranslation(translationKey);
        try
        {
            return string.Format(format, arg1, arg2, arg3);
        }
        catch (Exception)
        {
            AnalyticsManager.TrackError($"{nameof(StringDefinitions)}: Faulty format string at {translationKey.Id}. Expected 3 arguments. {arg1}, {arg2}, {arg3}");
            return "ERROR";
        }
    }
}
