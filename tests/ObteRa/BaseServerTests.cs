using System.Text;
using DorleZa.Shared.Serialization;
using LiteNetLib;
using LiteNetLib.Utils;
using ObteRa.EventBus;
using ObteRa.Server;

namespace Tests.ObteRa;

[Collection("ServerGameState")]
public class BaseServerTests
{
    [Fact]
    public void AClientWithTheGameKeyGetsItsRequestAnsweredAndOneWithoutIsTurnedAway()
    {
        var config = MultiplayerConfiguration.GetDefaultConfig();
        config.Port = (ushort)Random.Shared.Next(41000, 49000);
        config.ConnectionKey = "key";
        config.NetworkLib = NetworkLib.LiteNetLib;
        config.TimeOut = TimeSpan.FromSeconds(5);
        Action<EventBusArgs> answer = args => BaseServer.Instance.SendGetResponseMessage(args, "pong");
        BaseServer.Instance.NetworkEventBusManager.SubscribeUnsubscribable("test-ping", answer);
        var server = new Thread(() => BaseServer.Instance.Run(config));
        server.Start();
        try
        {
            var answers = new List<(byte Type, ushort Id, object Message)>();
            var listener = new EventBasedNetListener();
            listener.NetworkReceiveEvent += (_, reader, _, _) =>
            {
                byte type = reader.GetByte();
                ushort id = reader.GetUShort();
                using var stream = new MemoryStream(reader.RawData, reader.Position, reader.AvailableBytes);
                answers.Add((type, id, new CandideDeserializer(null!, null!).Deserialize<object>(CandideReflection.Instance, stream, true)));
                reader.Recycle();
            };
            var client = new NetManager(listener);
            client.Start();
            var stranger = new NetManager(new EventBasedNetListener());
            stranger.Start();
            NetPeer? wrongKey = null;
            NetPeer? peer = null;
            for (int i = 0; i < 200 && (peer == null || peer.ConnectionState != ConnectionState.Connected); i++)
            {
                if (BaseServer.Instance.Running)
                {
                    wrongKey ??= stranger.Connect("127.0.0.1", config.Port, "other key");
                    peer ??= client.Connect("127.0.0.1", config.Port, "key");
                }

                client.PollEvents();
                stranger.PollEvents();
                Thread.Sleep(20);
            }

            Assert.Equal(ConnectionState.Connected, peer!.ConnectionState);

            using var request = new MemoryStream();
            using (var writer = new BinaryWriter(request, Encoding.UTF8, true))
            {
                writer.Write((byte)RiptideServer.MessageType.Get);
                writer.Write((ushort)7);
                writer.Write("test-ping");
            }

            new CandideSerializer().Serialize<object>(CandideReflection.Instance, request, "ping", true).Dispose();
            peer.Send(request.ToArray(), DeliveryMethod.ReliableOrdered);
            for (int i = 0; i < 200 && answers.Count == 0; i++)
            {
                client.PollEvents();
                Thread.Sleep(20);
            }

            Assert.Equal(((byte)RiptideServer.MessageType.GetResponse, (ushort)7, (object)"pong"), Assert.Single(answers));
            Assert.NotEqual(ConnectionState.Connected, wrongKey!.ConnectionState);
            client.Stop();
            stranger.Stop();
        }
        finally
        {
            BaseServer.Instance.Stop(true);
            server.Join();
            BaseServer.Instance.NetworkEventBusManager.Unsubscribe("test-ping", answer);
        }
    }
}
