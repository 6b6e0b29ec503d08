/*
 * Checks that a chat-player-message event adds to ChatLogManager's log and that the log keeps only
 * the newest hundred lines.
 */
using Calratec.GameModels;
using Calratec.Multiplayer.Chat;
using ObteRa.EventBus;
using ObteRa.MessageModels;

namespace Tests.Calratec.Game;

public class ChatLogTests
{
    [Fact]
    public void APlayersChatLineFromTheServerJoinsTheLogWhichKeepsTheLastHundred()
    {
        var bus = new EventBusManager();
        bus.Subscribe(typeof(GameState).Assembly);
        ChatLogManager.SyncFullGameState();

        for (int i = 0; i < 101; i++)
        {
            bus.SendEvent("chat-player-message", new PlayerChatLogMessage { PlayerName = "Ana", Message = $"line {i}", DateTime = DateTime.UtcNow });
        }

        Assert.Equal(100, ChatLogManager.ChatMessages.Count);
        Assert.Equal("line 1", ChatLogManager.ChatMessages[0].Message);
        Assert.Equal("Ana", ChatLogManager.ChatMessages[^1].SenderName);
        Assert.Equal("line 100", ChatLogManager.ChatMessages[^1].Message);
    }
}
