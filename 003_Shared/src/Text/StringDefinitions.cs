/*
 * A static text table. Strings maps ordinal keys to loaded text, and the lookup methods turn a key
 * into display text. GetString returns a visible marker for a missing key instead of throwing. The
 * GetFormatString overloads format the looked-up text with one to three arguments; on a format
 * failure they report the key, the arguments and CurrentLanguageCode to AnalyticsManager and
 * return "ERROR". Strings starts empty, so every lookup returns a marker until entries are added.
 */
using System.Diagnostics.CodeAnalysis;
using Shared.Analytics;

namespace Shared.Text;

public static class StringDefinitions
{
    /// <summary>
    /// The ordinal comparer makes key lookups case-sensitive and culture-independent.
    /// </summary>
    // Text keys the client names in code; each key is its own name.
    public const string Citizens_SendToTown_Full = nameof(Citizens_SendToTown_Full);
    public const string ConnectionError_Character = nameof(ConnectionError_Character);
    public const string ConnectionError_ConnectionRejected = nameof(ConnectionError_ConnectionRejected);
    public const string ConnectionError_Content = nameof(ConnectionError_Content);
    public const string ConnectionError_Disconnected = nameof(ConnectionError_Disconnected);
    public const string ConnectionError_InvalidAddress = nameof(ConnectionError_InvalidAddress);
    public const string ConnectionError_InvalidProtocol = nameof(ConnectionError_InvalidProtocol);
    public const string ConnectionError_InvalidState = nameof(ConnectionError_InvalidState);
    public const string ConnectionError_Kicked = nameof(ConnectionError_Kicked);
    public const string ConnectionError_NetworkUnreachable = nameof(ConnectionError_NetworkUnreachable);
    public const string ConnectionError_NeverConnected = nameof(ConnectionError_NeverConnected);
    public const string ConnectionError_Password = nameof(ConnectionError_Password);
    public const string ConnectionError_PoorConnection = nameof(ConnectionError_PoorConnection);
    public const string ConnectionError_Response = nameof(ConnectionError_Response);
    public const string ConnectionError_ServerError = nameof(ConnectionError_ServerError);
    public const string ConnectionError_ServerStopped = nameof(ConnectionError_ServerStopped);
    public const string ConnectionError_TimeOut = nameof(ConnectionError_TimeOut);
    public const string ConnectionError_TransportError = nameof(ConnectionError_TransportError);
    public const string ConnectionError_Unknown = nameof(ConnectionError_Unknown);
    public const string ConnectionError_UnknownHost = nameof(ConnectionError_UnknownHost);
    public const string Town_Overview_CitizenSendToAnotherTown = nameof(Town_Overview_CitizenSendToAnotherTown);
    public const string Town_Overview_NoCitizenSlots = nameof(Town_Overview_NoCitizenSlots);
    public const string Town_Overview_NoCitizens = nameof(Town_Overview_NoCitizens);
    public const string Town_Overview_NoCitizens_Tips = nameof(Town_Overview_NoCitizens_Tips);
    public const string Ui_Cancel = nameof(Ui_Cancel);
    public const string Ui_Exit = nameof(Ui_Exit);

    public static readonly Dictionary<string, StringDefinition> Strings = new(StringComparer.Ordinal);
    /// <summary>
    /// Within this class it is read only for the error reports below; lookups do not depend on it.
    /// </summary>
    public static string? CurrentLanguageCode;

    public static string GetString(string key)
    {
        // A null or empty key gives "<key_not_set>"; a key with no entry, such as "Foo", gives
        // "<Foo>", so missing text shows on screen instead of throwing.
        if (string.IsNullOrEmpty(key)) return "<key_not_set>";
        if (!Strings.TryGetValue(key, out StringDefinition result)) return $"<{key}>";

        return result.Text;
    }
    
    /// <summary>
    /// The ! only quiets the compiler: a StringId whose Id is null reaches the
    /// "&lt;key_not_set&gt;" branch.
    /// </summary>
    public static string GetString(StringId key) => GetString(key.Id!);

    public static string GetFormatString(StringId key, string arg1) => GetFormatString(key.Id!, arg1);

    /// <summary>
    /// Unlike GetString, it checks nothing first, so a null key makes the dictionary throw
    /// ArgumentNullException.
    /// </summary>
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

    public static string GetFormatString(string key, string arg1)
    {
        // A missing key yields "<key>", which has no placeholders, so Format succeeds and returns
        // the marker with arg1 dropped. Text with a placeholder beyond {0}, such as "{1}", throws
        // FormatException and ends in the catch.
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
    
    /// <summary>
    /// The same steps with two arguments; text that uses only {0} still formats, since unused
    /// arguments are allowed.
    /// </summary>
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

/// <summary>
/// A default StringDefinition has Text null, and GetString would return that null for such an
/// entry.
/// </summary>
public struct StringDefinition
{
	public string Text;

	public StringDefinition(string text)
	{
		this.Text = text;
	}
}
