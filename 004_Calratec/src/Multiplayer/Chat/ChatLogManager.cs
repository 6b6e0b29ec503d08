using Calratec.GameModels;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.Models;
using Shared;
using Shared.Text;

namespace Calratec.Multiplayer.Chat;

/// <summary>
/// The chat log of this client: notices the client posts to itself and the lines players send
/// through the server. The chat window reads ChatMessages when it opens and listens to
/// ChatLogMessageReceived afterwards.
/// </summary>
public static class ChatLogManager
{
    /// <summary>
    /// Older lines are dropped once the log holds this many.
    /// </summary>
    private const int MaxMessages = 100;

    public static readonly List<ChatMessage> ChatMessages = new();
    public static event Action<ChatMessage>? ChatLogMessageReceived;

    public static void SendLocalChatMessage(string text, ChatMessageType type = ChatMessageType.Default)
    {
        Add(new ChatMessage { Message = text, MessageType = DisplayType(type), DateTime = DateTime.UtcNow });
    }

    /// <summary>
    /// The same for a text key, shown in the player's language.
    /// </summary>
    public static void SendLocalChatMessage(StringId text, ChatMessageType type = ChatMessageType.Default) =>
        SendLocalChatMessage(text.GetTranslation(), type);

    public static void SendLocalChatMessage(ChatLogMessage message)
    {
        Add(new ChatMessage
        {
            Message = message.Text,
            SenderName = message.SenderName,
            MessageType = DisplayType(message.Type),
            DateTime = DateTime.UtcNow
        });
        if (message.PlaySound)
        {
            SoundPlayer.PlayEventOneShot(SoundIds.ChatMessage);
        }
    }

    /// <summary>
    /// Sends the line to the server, which hands it to every player; it enters this log when the
    /// server sends it back.
    /// </summary>
    public static void SendPlayerChatMessage(string text, ChatMessageType type = ChatMessageType.Normal)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return;
        }

        NetworkManager.SendMessage("chat-player-message", new PlayerChatLogMessage
        {
            DateTime = DateTime.UtcNow,
            PlayerName = GameState.LocalPlayer.Character?.Character.Name ?? "",
            Message = text
        });
    }

    [EventBus("chat-player-message")]
    private static void OnReceive_PlayerChatMessage(PlayerChatLogMessage msg)
    {
        ClientPlayerCharacterLookup(msg.PlayerName, out var player);
        Add(new ChatMessage
        {
            Player = player,
            SenderName = msg.PlayerName,
            Message = msg.Message.Id ?? "",
            MessageType = ChatMessageType.Default,
            DateTime = msg.DateTime
        });
        player?.Controller?.AddChatMessage(msg);
        SoundPlayer.PlayEventOneShot(SoundIds.ChatMessage);
    }

    /// <summary>
    /// The log of a previous game is not kept when a new game state arrives.
    /// </summary>
    public static void SyncFullGameState()
    {
        ChatMessages.Clear();
    }

    private static void Add(ChatMessage message)
    {
        if (ChatMessages.Count >= MaxMessages)
        {
            ChatMessages.RemoveAt(0);
        }

        ChatMessages.Add(message);
        ChatLogMessageReceived?.Invoke(message);
    }

    /// <summary>
    /// The chat window colours only the kinds a chat line can have; the kinds of client notices
    /// show as plain lines, errors as errors.
    /// </summary>
    private static ChatMessageType DisplayType(ChatMessageType type)
    {
        return type switch
        {
            ChatMessageType.Error or ChatMessageType.Announcement or ChatMessageType.Admin or ChatMessageType.Discord => type,
            _ => ChatMessageType.Default
        };
    }

    private static bool ClientPlayerCharacterLookup(string name, out Models.ClientPlayerCharacter? player)
    {
        player = GameState.PlayerCharacters.Values.FirstOrDefault(p => p.Character.Name == name);
        return player != null;
    }
}
