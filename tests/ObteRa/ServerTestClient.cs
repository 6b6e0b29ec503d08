using System.IO.Compression;
using System.Text;
using DorleZa.Shared.Serialization;
using LiteNetLib;
using Microsoft.Xna.Framework;
using ObteRa.Entities.Serialization;
using ObteRa.World.Generation;
using ObteRa.Saving;
using ObteRa.Server;
using ObteRa.MessageModels.Players;
using Shared;
using Shared.Models.Items;
using Shared.Models.Player;
using MessageType = ObteRa.Server.RiptideServer.MessageType;

namespace Tests.ObteRa;

/// <summary>
/// Runs BaseServer.Instance on its own thread (LiteNetLib, or the library given, on a free port) while it is not
/// disposed, on a newly generated small world (or the world saved in the folder given, loaded as the
/// game loads it), and connects clients to it as the game's client does.
/// </summary>
public sealed class TestServer : IDisposable
{
    public readonly MultiplayerConfiguration Config = MultiplayerConfiguration.GetDefaultConfig();
    private readonly Thread _thread;

    public TestServer(string? password = null, bool cheats = false, NetworkLib? lib = null, string? savedWorld = null)
    {
        if (savedWorld != null)
        {
            Assert.True(GameSaveManager.LoadGameFromFile(GameSaveManager.LoadGameDescriptionFromDirectory(savedWorld)!, Path.Combine(savedWorld, GameSaveManager.GameStateFileName)));
        }
        else
        {
            var generation = new WorldGenerationManager();
            generation.StartGenerating(WorldGenerationManager.CreateGameConfig(new Point(64, 64), false, false, false, 1, ""), null!);
            generation.FinishGenerating();
        }

        global::ObteRa.ServerGameState.Config.CheatsEnabled = cheats;
        Config.Port = (ushort)Random.Shared.Next(41000, 49000);
        Config.ConnectionKey = "key";
        Config.Password = password!;
        Config.NetworkLib = lib ?? NetworkLib.LiteNetLib;
        Config.TimeOut = TimeSpan.FromSeconds(5);
        _thread = new Thread(() => BaseServer.Instance.Run(Config));
        _thread.Start();
        for (int i = 0; i < 250 && !BaseServer.Instance.Running; i++)
        {
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Runs the action on the server's own thread at its next update, and waits for it.
    /// </summary>
    public static void OnServer(Action action)
    {
        using var done = new ManualResetEventSlim();
        global::ObteRa.ServerSystems.ServerDebugSystem.Queue(() =>
        {
            action();
            done.Set();
        });
        Assert.True(done.Wait(5000));
    }

    public void Dispose()
    {
        BaseServer.Instance.Stop(true);
        _thread.Join();
    }
}

/// <summary>
/// A client of the TestServer: sends events and requests as [type][id][key][message] and keeps
/// what the server sends back.
/// </summary>
public sealed class TestClient : IDisposable
{
    /// <summary>
    /// A new character of that name with its own bag and equipment inventories, as a client makes one.
    /// </summary>
    public static PlayerCharacterModel NewCharacter(string name) => new()
    {
        Name = name,
        EntityId = Guid.NewGuid(),
        CharacterInventoryModel = new CharacterInventoryModel { InventoryId = Guid.NewGuid(), EquipmentInventoryId = Guid.NewGuid(), SecondaryEquipmentInventoryId = Guid.NewGuid() },
    };

    public readonly NetPeer Peer;
    /// <summary>
    /// What the server sent: its type, the request id (answers) or key (messages), and the message
    /// (a byte reason for a failed request).
    /// </summary>
    public readonly List<(MessageType Type, ushort Id, string? Key, object? Message)> Received = new();
    private readonly NetManager _client;
    private ushort _lastId;

    public TestClient(TestServer server, string key = "key")
    {
        var listener = new EventBasedNetListener();
        listener.NetworkReceiveEvent += (_, reader, _, _) =>
        {
            Received.Add(Read(reader.RawData, reader.Position, reader.AvailableBytes));
            reader.Recycle();
        };
        _client = new NetManager(listener);
        _client.Start();
        Peer = _client.Connect("127.0.0.1", server.Config.Port, key);
        for (int i = 0; i < 100 && Peer.ConnectionState == ConnectionState.Outgoing; i++)
        {
            Poll();
        }
    }

    /// <summary>
    /// Logs a new character in, carrying the items; its model as the server keeps it.
    /// </summary>
    public PlayerCharacterModel LogIn(params ItemInstanceModel[] carried)
    {
        var character = NewCharacter("Ann");
        var inventory = new ItemInstanceModel[SharedGlobals.DefaultInventorySize];
        carried.CopyTo(inventory, 0);
        if (Get("user-login", new LoginModelMessage
            {
                Name = "Ann",
                CharacterInfo = new PlayerLoginModel { Character = character, Inventory = inventory },
            }) is not LoginResponseMessage)
        {
            throw new InvalidOperationException("The login was refused.");
        }

        return global::ObteRa.ServerRunState.LoggedInPlayerCharacters[character.EntityId].Character;
    }

    public void Send(string key, object message)
    {
        Send(MessageType.Event, 0, key, message);
    }

    /// <summary>
    /// Sends a request and waits for its answer: the response's message, or the byte reason.
    /// </summary>
    public object? Get(string key, object message)
    {
        ushort id = ++_lastId;
        Send(MessageType.Get, id, key, message);
        return WaitFor(r => r.Type is MessageType.GetResponse or MessageType.GetResponseError && r.Id == id).Message;
    }

    public T WaitForMessage<T>(string key)
    {
        return WaitForMessage<T>(key, _ => true);
    }

    /// <summary>
    /// The first message of the key that matches.
    /// </summary>
    public T WaitForMessage<T>(string key, Func<T, bool> match)
    {
        return (T)WaitFor(r => r.Type == MessageType.Message && r.Key == key && match((T)r.Message!)).Message!;
    }

    public void Poll()
    {
        _client.PollEvents();
        Thread.Sleep(20);
    }

    public void Dispose() => _client.Stop();

    private (MessageType Type, ushort Id, string? Key, object? Message) WaitFor(Func<(MessageType Type, ushort Id, string? Key, object? Message), bool> match)
    {
        for (int i = 0; i < 250; i++)
        {
            foreach (var received in Received.Where(match))
            {
                return received;
            }

            Poll();
        }

        throw new TimeoutException("The server did not answer.");
    }

    private void Send(MessageType type, ushort id, string key, object message)
    {
        using var stream = new MemoryStream();
        using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
        {
            writer.Write((byte)type);
            if (type == MessageType.Get)
            {
                writer.Write(id);
            }

            writer.Write(key);
        }

        new CandideSerializer().Serialize<object>(CandideReflection.Instance, stream, message, true).Dispose();
        Peer.Send(stream.ToArray(), DeliveryMethod.ReliableOrdered);
    }

    private static (MessageType, ushort, string?, object?) Read(byte[] data, int offset, int count)
    {
        using var stream = new MemoryStream(data, offset, count);
        using var reader = new BinaryReader(stream);
        byte type = reader.ReadByte();
        bool compressed = (type & RiptideServer.CompressedFlag) != 0;
        var messageType = (MessageType)(type & 127);
        ushort id = messageType is MessageType.GetResponse or MessageType.GetResponseError ? reader.ReadUInt16() : (ushort)0;
        // The entities' motion ("ei", a Raw message) is written compactly, not serialized: kept as its moving entities.
        string? key = messageType is MessageType.Message or MessageType.Raw ? reader.ReadString() : null;
        if (messageType == MessageType.GetResponseError)
        {
            return (messageType, id, key, reader.ReadByte());
        }

        var payload = new MemoryStream();
        (compressed ? new GZipStream(stream, CompressionMode.Decompress) : (Stream)stream).CopyTo(payload);
        payload.Position = 0;
        if (messageType == MessageType.Raw)
        {
            return (MessageType.Message, id, key, EntityInfoSerializer.Read(payload).Entities);
        }

        return (messageType, id, key, new CandideDeserializer(null!, null!).Deserialize<object>(CandideReflection.Instance, payload, true));
    }
}
