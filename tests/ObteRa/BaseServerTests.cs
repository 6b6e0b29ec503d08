/*
 * Starts a test server with two clients and registers a network request handler that answers
 * "pong". The client with the default key connects and gets its answer. The client built with a
 * different key ends up not connected. The handler is registered on the shared BaseServer
 * instance, so it is taken off again afterwards.
 */
using Tests.Shared;
using LiteNetLib;
using ObteRa.EventBus;
using ObteRa.Server;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class BaseServerTests
{
    [Fact]
    public void AClientWithTheGameKeyGetsItsRequestAnsweredAndOneWithoutIsTurnedAway()
    {
        // The delegate is kept in a variable because unsubscribing needs this same instance.
        Action<EventBusArgs> answer = args => BaseServer.Instance.SendGetResponseMessage(args, "pong");
        BaseServer.Instance.NetworkEventBusManager.SubscribeUnsubscribable("test-ping", answer);
        try
        {
            using var server = new TestServer();
            using var client = new TestClient(server);
            using var stranger = new TestClient(server, "other key");

            Assert.Equal(ConnectionState.Connected, client.Peer.ConnectionState);
            Assert.Equal("pong", client.Get("test-ping", "ping"));
            Assert.NotEqual(ConnectionState.Connected, stranger.Peer.ConnectionState);
        }
        finally
        {
            // This runs even when an assertion fails, so later tests on the shared server do not
            // find a stale handler.
            BaseServer.Instance.NetworkEventBusManager.Unsubscribe("test-ping", answer);
        }
    }
}
