/*
 * Builds chat log entries through static factories. Each one looks up a format string by key,
 * fills it with plain text or translated StringIds, and sets the message type. Only AsStringId
 * sets the sound flag and the sender.
 */
using ObteRa.Models;
using Shared.Text;

namespace Calratec.Multiplayer.Chat;

/// <summary>
/// A notice for the local chat log, already translated and formatted from a string key.
/// </summary>
public class ChatLogMessage
{
    /// <summary>
    /// Starts empty, so an entry's text is never null.
    /// </summary>
    public string Text = "";
    public ChatMessageType Type;
    public bool PlaySound;
    public string? SenderName;

    public static ChatLogMessage Format(string key, object arg1, ChatMessageType type)
    {
        // Convert.ToString turns the argument into text, and a null result becomes an empty
        // string, so the format always gets a value.
        return new ChatLogMessage { Text = StringDefinitions.GetFormatString(key, Convert.ToString(arg1) ?? ""), Type = type };
    }

    public static ChatLogMessage Format(string key, string arg1, string arg2, string arg3, ChatMessageType type)
    {
        return new ChatLogMessage { Text = StringDefinitions.GetFormatString(key, arg1, arg2, arg3), Type = type };
    }

    public static ChatLogMessage FormatStringId(string key, StringId arg1, ChatMessageType type)
    {
        return new ChatLogMessage { Text = StringDefinitions.GetFormatString(key, arg1.GetTranslation()), Type = type };
    }

    public static ChatLogMessage FormatStringId(string key, StringId arg1, object arg2, ChatMessageType type)
    {
        return new ChatLogMessage { Text = StringDefinitions.GetFormatString(key, arg1.GetTranslation(), Convert.ToString(arg2) ?? ""), Type = type };
    }

    public static ChatLogMessage AsStringId(StringId text, ChatMessageType type, bool playSound, string? senderName)
    {
        // There is no format step here: the translation is used as is.
        return new ChatLogMessage { Text = text.GetTranslation(), Type = type, PlaySound = playSound, SenderName = senderName };
    }
}
