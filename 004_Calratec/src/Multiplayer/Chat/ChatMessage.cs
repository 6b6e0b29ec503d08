using Calratec.Multiplayer.Models;
using ObteRa.Models;

namespace Calratec.Multiplayer.Chat;

/// <summary>
/// One line of the chat log. Player is set for a line a player typed, SenderName for a line with a
/// named sender, and neither for a plain notice. DateTime is in UTC.
/// </summary>
public class ChatMessage
{
    public ChatMessageType MessageType;
    public ClientPlayerCharacter? Player;
    public string? SenderName;
    public string Message = "";
    public DateTime DateTime;
}
