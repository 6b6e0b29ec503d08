/*
 * Checks how the server relays player messages between logged-in clients, and how it handles a
 * cheat and a lift request. A chat line serves either as a broadcast case or as a marker sent
 * after another message. After waiting for that marker, the client's received list is searched to
 * show that a message never arrived. The lift test spawns a rabbit with cheats on and has both
 * players try to attach to it at the same priority.
 */
using ObteRa.Entities;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.PlayerCharacters.ComplexActions;
using ObteRa.MessageModels.Players;
using Shared;
using Shared.Combat;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class PlayerActionRelayTests
{
    [Fact]
    public void AnActionGoesToTheOthersButNotBackToItsSenderWhileAChatLineGoesToEveryone()
    {
        using var server = new TestServer();
        using var ann = new TestClient(server);
        using var bob = new TestClient(server);
        var annCharacter = ann.LogIn();
        bob.LogIn();
        ann.Send("player-action", (annCharacter.PlayerId, 0));
        ann.Send("chat-player-message", new PlayerChatLogMessage { PlayerName = "Ann", Message = "hi" });

        // Bob gets the action. Ann's own chat line is awaited before her received list is searched
        // for the action.
        bob.WaitForMessage<(int, int)>("player-action");
        Assert.Equal("hi", ann.WaitForMessage<PlayerChatLogMessage>("chat-player-message").Message.Id);
        Assert.Equal("hi", bob.WaitForMessage<PlayerChatLogMessage>("chat-player-message").Message.Id);
        Assert.DoesNotContain(ann.Received, received => received.Key == "player-action");
    }

    [Fact]
    public void WithCheatsOffTheDieCheatKillsNobody()
    {
        using var server = new TestServer();
        using var ann = new TestClient(server);
        ann.LogIn();
        // The chat line sent after the cheat comes back after the cheat; only then is the received
        // list searched for a death.
        ann.Send("player-die-cheat", new PlayerDieCheatMessage());
        ann.Send("chat-player-message", new PlayerChatLogMessage { Message = "after" });

        ann.WaitForMessage<PlayerChatLogMessage>("chat-player-message");
        Assert.DoesNotContain(ann.Received, received => received.Key == "player-died");
    }

    [Fact]
    public void ALiftFailsForWhatAnotherHoldsAtNoLowerPriorityAndTheAnswerNamesTheHolder()
    {
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        using var bob = new TestClient(server);
        var annCharacter = ann.LogIn();
        bob.LogIn();
        // Spawning needs cheats on. Bob learns the rabbit's id from the spawn broadcast.
        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Rabbit, Position = annCharacter.Position, WorldId = annCharacter.WorldId });
        ServerEntityModel rabbit = bob.WaitForMessage<ServerEntityModel>("spawn-entity");
        var lift = new GetPlayerAttachRequest { TargetEntityId = rabbit.Id, AttachPriority = EntityAttachPriority.Default };

        // Ann attaches first. Bob's request at the same Default priority is refused, and the
        // answer gives Ann's character entity as the carrier.
        Assert.False(Assert.IsType<GetPlayerAttachResponse>(ann.Get("player-get-player-attach-request", lift)).Fail);
        var refused = Assert.IsType<GetPlayerAttachResponse>(bob.Get("player-get-player-attach-request", lift));

        Assert.Equal((true, annCharacter.EntityId), (refused.Fail, refused.ActualCarrier));
    }
}
