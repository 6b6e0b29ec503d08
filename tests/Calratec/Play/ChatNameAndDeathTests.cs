/*
 * Logs Ann in as the local player and Bob as a second client on one test server. The client's
 * static services then send chat, rename and die-cheat commands, and each test checks what Bob
 * receives and what the server keeps. Each test builds its own server and clients. The shared-data
 * collection runs these tests one at a time with the others that touch the same statics.
 */
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Services;
using ObteRa;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Players;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

/// <summary>
/// The terminal's chat, name and die commands, as the local player sends them.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class ChatNameAndDeathTests
{
    [Fact]
    public void AChatLineReachesTheOtherPlayer()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);

        ChatLogManager.SendPlayerChatMessage("hello");

        var line = bob.WaitForMessage<PlayerChatLogMessage>("chat-player-message");
        // The chat text arrives in Message.Id and the sender's name in PlayerName.
        Assert.Equal(("Ann", "hello"), (line.PlayerName, line.Message.Id));
    }

    [Fact]
    public void TheServerKeepsANewNameAndTellsThePlayers()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);

        PlayerService.SendSetDisplayName("Anna");

        // The rename message is a tuple of the renamed player's id and the new name.
        Assert.Equal((ann.Login.PlayerId, "Anna"), bob.WaitForMessage<(int, string)>("player-changed-name"));
        Assert.Equal("Anna", ServerRunState.LoggedInPlayerCharacters[ann.Character.EntityId].Character.Name);
    }

    [Fact]
    public void WithCheatsOnTheServerKillsThePlayerWhoAsks()
    {
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);

        PlayerService.SendPlayerDieCheat(0);

        Assert.Equal(ann.Login.PlayerId, bob.WaitForMessage<PlayerDiedMessage>("player-died").PlayerId);
    }
}
