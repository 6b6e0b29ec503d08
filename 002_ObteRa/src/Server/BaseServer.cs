using ObteRa.ServerControllers;
using ObteRa.Saving;
using ObteRa.Entities;
using System.Diagnostics;
using System.IO.Compression;
using System.Text;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Storage;
using LiteNetLib;
using ObteRa.EventBus;
using ObteRa.Server.Network;
using ObteRa.Server.RiptideSteam;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using ObteRa.ServerSystems;
using ObteRa.SyncStrategies;
using Riptide;
using Riptide.Transports.Udp;
using MessageType = ObteRa.Server.RiptideServer.MessageType;
using Wire = ObteRa.Server.RiptideServer;

namespace ObteRa.Server;

/// <summary>
/// The game server: it takes the clients' connections over Riptide (through Steam or plain UDP) or
/// LiteNetLib, hands their messages to the receivers marked [EventBus] in this assembly, sends the
/// game's changes back, and steps the game world at a fixed rate. Run blocks the calling thread
/// until Stop.
/// </summary>
public class BaseServer
{
    public static BaseServer Instance = new();

    public const int UpdatesPerSecond = 60;
    /// <summary>
    /// Payloads longer than this are gzip-compressed before they are sent.
    /// </summary>
    private const int CompressAbove = 1024;

    /// <summary>
    /// Traffic by key, counted while the network statistics are on.
    /// </summary>
    public static readonly Dictionary<string, NetworkStat> StatsSent = new();
    public static readonly Dictionary<string, NetworkStat> StatsReceived = new();
    public static readonly Dictionary<string, NetworkStat> GetResponseStats = new();
    private static bool _logNetworkStats;

    public class NetworkStat
    {
        public string Key = string.Empty;
        public long SizeSum;
        public long Count;

        public void Append(StringBuilder s, double time)
        {
            s.Append($"{Key}: avg {SizeSum / Count}, total size {ByteSizeHelper.GetBytesReadable(SizeSum)}, total count {Count} | ({ByteSizeHelper.GetBytesReadable((long)(SizeSum / time))}/s)\n");
        }
    }

    public MultiplayerConfiguration Config = MultiplayerConfiguration.GetDefaultConfig();
    public NetworkLib Lib;

    public volatile bool Running;
    public volatile bool FailedToStart;
    /// <summary>
    /// While paused (or debug-paused) the world is not stepped, but the network still is;
    /// DoOneUpdate steps it once. A queued save is made either way.
    /// </summary>
    public volatile bool Paused;
    public volatile bool DebugPaused;
    public volatile bool DoOneUpdate;
    public volatile bool Updating;
    private volatile bool _stopRequested;

    /// <summary>
    /// Time since the server started, advanced by each update.
    /// </summary>
    public GameTime GameTime = new();

    public Riptide.Server? RiptideServer;
    public SteamServer? RiptideSteamServer;
    public NetManager? LiteNetLibServer;
    private readonly Dictionary<int, Connection> _riptideConnections = new();
    private readonly Dictionary<int, NetPeer> _liteNetLibPeers = new();
    private readonly Dictionary<int, ConnectedPeer> _peers = new();

    /// <summary>
    /// Receives the clients' messages (the [EventBus] methods with no bus).
    /// </summary>
    public readonly EventBusManager NetworkEventBusManager = new();
    /// <summary>
    /// Receives what the server tells itself (the "server-bus" methods).
    /// </summary>
    public readonly EventBusManager ServerEventBusManager = new();

    /// <summary>
    /// Where a caller writes a payload of its own, which WritePreserializationToFinalSerialization
    /// then frames into SerializationStream.
    /// </summary>
    public readonly MemoryStream PreSerializationStream = new();
    public readonly ExtendedBinaryWriter PreSerializationBinaryWriter;
    public readonly MemoryStream SerializationStream = new();
    private readonly ExtendedBinaryWriter _writer;
    private readonly MemoryStream _messageStream = new();
    private readonly ExtendedBinaryWriter _messageWriter;
    private readonly CandideSerializer _serializer = new() { Properties = { CompactStrings = true } };
    private readonly CandideDeserializer _deserializer = new(null!, null!);
    private bool _lastPayloadCompressed;

    public BaseServer()
    {
        PreSerializationBinaryWriter = new ExtendedBinaryWriter(PreSerializationStream);
        _writer = new ExtendedBinaryWriter(SerializationStream);
        _messageWriter = new ExtendedBinaryWriter(_messageStream);
        NetworkEventBusManager.Subscribe(typeof(BaseServer).Assembly);
        ServerEventBusManager.Subscribe(typeof(BaseServer).Assembly, "server-bus");
    }

    /// <summary>
    /// Starts the network and steps the world until Stop; the game state must be loaded first.
    /// Sets FailedToStart, and returns, when the network cannot be opened.
    /// </summary>
    public void Run(MultiplayerConfiguration config)
    {
        Config = config;
        Lib = config.NetworkLib;
        _stopRequested = false;
        FailedToStart = false;
        GameTime = new GameTime();

        try
        {
            StartNetwork();
        }
        catch (Exception e)
        {
            WarningHelper.Warning($"Server failed to start on port {config.Port}:\n{e}");
            FailedToStart = true;
            StopNetwork();
            return;
        }

        Running = true;
        try
        {
            ServerEventBusManager.SendEvent("servergamestate-loaded", ServerGlobals.CurrentGameDescription, true);
            ServerTempState.ServerIsStartingUp = false;

            var clock = Stopwatch.StartNew();
            TimeSpan step = TimeSpan.FromSeconds(1d / UpdatesPerSecond);
            TimeSpan last = clock.Elapsed;
            while (!_stopRequested)
            {
                PollNetwork();

                TimeSpan now = clock.Elapsed;
                TimeSpan elapsed = now - last;
                last = now;
                if (!(Paused || DebugPaused) || DoOneUpdate)
                {
                    DoOneUpdate = false;
                    Updating = true;
                    Update(elapsed);
                    Updating = false;
                }
                else
                {
                    // A save asked for while paused (the host's pause menu) is made all the same.
                    GameSaveManager.Update(TimeSpan.Zero);
                }

                TimeSpan wait = step - (clock.Elapsed - now);
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
            }
        }
        finally
        {
            StopNetwork();
            Running = false;
        }
    }

    /// <summary>
    /// Asks the running server to stop after its current update; with waitUntilStopped the call
    /// returns only once it has (at most a few seconds).
    /// </summary>
    public void Stop(bool waitUntilStopped)
    {
        _stopRequested = true;
        if (!waitUntilStopped)
        {
            return;
        }

        var clock = Stopwatch.StartNew();
        while (Running && clock.ElapsedMilliseconds < 5000)
        {
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// One step of the world: the clock of the server and of the game.
    /// </summary>
    private void Update(TimeSpan elapsed)
    {
        GameTime = new GameTime(GameTime.TotalGameTime + elapsed, elapsed);
        ServerDebugSystem.Update();
        ServerGlobals.CurrentGameDescription.TimePlayed += elapsed.TotalSeconds;
        TimeServerSystem.SetTime(ServerGameState.Time + elapsed * TimeServerSystem.TimeScale * ServerGameState.Config.DayNightCycleSpeedMultiplier);
        ServerEntitySystemManager.Update(GameTime);
        PlayerServerService.Update(GameTime.TotalGameTime);
        WorldItemServerManager.Update();
        CropServerSystem.Update(elapsed);
        LogisticsServerManager_Repeating.Update();
        JobsServerManager.Update(elapsed);
        TradeRoutesServerManager.Update(elapsed);
        RaidsServerManager.Update((float)elapsed.TotalSeconds);
        ServerWeatherController.Update((float)elapsed.TotalSeconds);
        GameSaveManager.Update(elapsed);
    }

    #region Network statistics

    public void EnableNetworkStats() => _logNetworkStats = true;

    public void DisableNetworkStats() => _logNetworkStats = false;

    public void ResetNetworkStats()
    {
        StatsSent.Clear();
        StatsReceived.Clear();
        GetResponseStats.Clear();
    }

    public static void LogStat(string key, long size) => Log(StatsSent, key, size);

    private static void Log(Dictionary<string, NetworkStat> stats, string key, long size)
    {
        if (!_logNetworkStats)
        {
            return;
        }

        lock (stats)
        {
            if (!stats.TryGetValue(key, out NetworkStat? stat))
            {
                stats[key] = stat = new NetworkStat { Key = key };
            }

            stat.Count++;
            stat.SizeSum += size;
        }
    }

    #endregion

    #region Sending

    /// <summary>
    /// Sends to the joined players the strategy includes.
    /// </summary>
    public void SendHostMessage(string key, object message, SyncStrategy syncStrategy)
    {
        SendToPlayers(key, message, syncStrategy, _ => true);
    }

    /// <summary>
    /// Sends to the joined players that have the position loaded: those in that world, and, in the
    /// outside world, only those whose view (with a chunk around it) takes it in.
    /// </summary>
    public void SendHostMessageToPlayersWithLoadedChunks(string key, object message, Vector2 position, SyncStrategy syncStrategy, Guid worldId)
    {
        SendHostMessageToPlayersWithLoadedChunks(key, message, new RectangleF(position), syncStrategy, worldId);
    }

    public void SendHostMessageToPlayersWithLoadedChunks(string key, object message, RectangleF area, SyncStrategy syncStrategy, Guid worldId)
    {
        SendToPlayers(key, message, syncStrategy, player => PlayerServerService.HasLoaded(player, area, worldId));
    }

    /// <summary>
    /// Sends to the one joined player of the peer.
    /// </summary>
    public void SendHostMessageToPeer(string key, object message, ConnectedPeer peer)
    {
        SendToPlayers(key, message, SyncStrategy.SendToAll, player => player.Peer.Id == peer.Id);
    }

    public void SendGetResponseMessage(EventBusArgs args, object response, bool reliable = true)
    {
        if (!_peers.ContainsKey(args.Peer.Id))
        {
            return;
        }

        SerializationStream.Position = 0;
        WriteLiteNetLibType(MessageType.GetResponse);
        _writer.Write(args.GetId);
        long start = SerializationStream.Position;
        WritePayload(response);
        Log(GetResponseStats, response.GetType().Name, SerializationStream.Position - start);
        SendMessage(SerializationStream.GetBuffer(), (int)SerializationStream.Position, args.Peer, reliable, (byte)MessageType.GetResponse);
    }

    public void SendGetResponseError(EventBusArgs args, byte reason)
    {
        if (!_peers.ContainsKey(args.Peer.Id))
        {
            return;
        }

        SerializationStream.Position = 0;
        _lastPayloadCompressed = false;
        WriteLiteNetLibType(MessageType.GetResponseError);
        _writer.Write(args.GetId);
        _writer.Write(reason);
        SendMessage(SerializationStream.GetBuffer(), (int)SerializationStream.Position, args.Peer, true, (byte)MessageType.GetResponseError);
    }

    /// <summary>
    /// Frames what stands in PreSerializationStream (up to its position) under the key, as a
    /// message of the given type, into SerializationStream. True when it is too long for one
    /// datagram and so must go reliably.
    /// </summary>
    public bool WritePreserializationToFinalSerialization(string key, byte type)
    {
        SerializationStream.Position = 0;
        WriteLiteNetLibType((MessageType)type);
        _writer.Write(key);
        _writer.Flush();
        WriteMaybeCompressed(PreSerializationStream.GetBuffer(), (int)PreSerializationStream.Position);
        return SerializationStream.Position > 16000;
    }

    /// <summary>
    /// Sends length bytes of buffer, framed as WritePreserializationToFinalSerialization and the
    /// senders here frame them, to one peer.
    /// </summary>
    public void SendMessage(byte[] buffer, int length, ConnectedPeer peer, bool reliable, byte type)
    {
        byte id = _lastPayloadCompressed ? (byte)(type | Wire.CompressedFlag) : type;
        if (Lib.UsingLiteNetLib)
        {
            if (_liteNetLibPeers.TryGetValue(peer.Id, out NetPeer? netPeer))
            {
                // The type byte was written first, without the compression bit. What is longer than
                // one of its unreliable packets goes reliably (in fragments): sent unreliably it threw.
                buffer[0] = id;
                bool fits = length <= netPeer.GetMaxSinglePacketSize(DeliveryMethod.Unreliable);
                netPeer.Send(buffer, 0, length, reliable || !fits ? DeliveryMethod.ReliableOrdered : DeliveryMethod.Unreliable);
            }

            return;
        }

        if (RiptideServer != null && _riptideConnections.TryGetValue(peer.Id, out Connection? connection))
        {
            Message message = Message.Create(reliable ? MessageSendMode.Reliable : MessageSendMode.Unreliable, id);
            // The client skips 4 bits before the payload.
            message.ReserveBits(4);
            message.AddBytes(buffer, 0, length, false);
            RiptideServer.Send(message, connection.Id);
        }
    }

    private void SendToPlayers(string key, object message, SyncStrategy syncStrategy, Func<ServerJoinedPlayerModel, bool> predicate)
    {
        if (syncStrategy.Type == SyncStrategyType.NoSynching)
        {
            return;
        }

        bool framed = false;
        int length = 0;
        foreach (ServerJoinedPlayerModel player in PlayerServerService.JoinedPlayers.Values)
        {
            if (!syncStrategy.Includes(player.Id, player.Peer.Id) || !predicate(player))
            {
                continue;
            }

            if (!framed)
            {
                SerializationStream.Position = 0;
                WriteLiteNetLibType(MessageType.Message);
                _writer.Write(key);
                WritePayload(message);
                length = (int)SerializationStream.Position;
                LogStat(key, length);
                framed = true;
            }

            SendMessage(SerializationStream.GetBuffer(), length, player.Peer, true, (byte)MessageType.Message);
        }
    }

    private void WriteLiteNetLibType(MessageType type)
    {
        if (Lib.UsingLiteNetLib)
        {
            _writer.Write((byte)type);
        }
    }

    /// <summary>
    /// Serializes the message after what SerializationStream holds, compressed when long.
    /// </summary>
    private void WritePayload(object message)
    {
        _writer.Flush();
        _messageStream.Position = 0;
        _serializer.Serialize<object>(CandideReflection.Instance, _messageWriter, message);
        WriteMaybeCompressed(_messageStream.GetBuffer(), (int)_messageStream.Position);
    }

    private void WriteMaybeCompressed(byte[] payload, int length)
    {
        _lastPayloadCompressed = length > CompressAbove;
        if (!_lastPayloadCompressed)
        {
            SerializationStream.Write(payload, 0, length);
            return;
        }

        using (var gzip = new GZipStream(SerializationStream, CompressionLevel.Fastest, true))
        {
            gzip.Write(payload, 0, length);
        }
    }

    #endregion

    #region Receiving

    private void StartNetwork()
    {
        _peers.Clear();
        _riptideConnections.Clear();
        _liteNetLibPeers.Clear();

        if (Lib.UsingLiteNetLib)
        {
            var listener = new EventBasedNetListener();
            listener.ConnectionRequestEvent += request => request.AcceptIfKey(Config.ConnectionKey);
            listener.PeerConnectedEvent += peer =>
            {
                _liteNetLibPeers[peer.Id] = peer;
                _peers[peer.Id] = new ConnectedPeer(peer.Id);
            };
            listener.PeerDisconnectedEvent += (peer, _) =>
            {
                _liteNetLibPeers.Remove(peer.Id);
                RemovePeer(peer.Id);
            };
            listener.NetworkReceiveEvent += (peer, reader, _, _) =>
            {
                if (_peers.TryGetValue(peer.Id, out ConnectedPeer? connectedPeer) && reader.AvailableBytes > 0)
                {
                    byte type = reader.GetByte();
                    HandleMessage(connectedPeer, type, reader.RawData, reader.Position, reader.AvailableBytes);
                }

                reader.Recycle();
            };
            LiteNetLibServer = new NetManager(listener)
            {
                DisconnectTimeout = (int)Config.TimeOut.TotalMilliseconds,
            };
            if (!LiteNetLibServer.Start(Config.Port))
            {
                throw new InvalidOperationException($"LiteNetLib could not listen on port {Config.Port}.");
            }

            return;
        }

        Riptide.Transports.IServer transport;
        if (Lib.UsingSteam)
        {
            RiptideSteamServer = new SteamServer();
            transport = RiptideSteamServer;
        }
        else
        {
            transport = new UdpServer();
        }

        RiptideServer = new Riptide.Server(transport)
        {
            TimeoutTime = (int)Config.TimeOut.TotalMilliseconds,
            // Only clients that come with this game's connection key get in.
            HandleConnection = (connection, message) =>
            {
                if (message.UnreadBits >= 8 && message.GetString() == Config.ConnectionKey)
                {
                    RiptideServer!.Accept(connection);
                }
                else
                {
                    RiptideServer!.Reject(connection);
                }
            },
        };
        RiptideServer.ClientConnected += (_, e) =>
        {
            _riptideConnections[e.Client.Id] = e.Client;
            _peers[e.Client.Id] = new ConnectedPeer(e.Client.Id);
        };
        RiptideServer.ClientDisconnected += (_, e) =>
        {
            _riptideConnections.Remove(e.Client.Id);
            RemovePeer(e.Client.Id);
        };
        RiptideServer.MessageReceived += (_, e) =>
        {
            if (!_peers.TryGetValue(e.FromConnection.Id, out ConnectedPeer? peer) || e.Message.UnreadBits < 12)
            {
                return;
            }

            e.Message.SkipBits(4);
            int size = e.Message.UnreadBits / 8;
            byte[] bytes = new byte[size];
            e.Message.GetBytes(size, bytes, 0);
            HandleMessage(peer, (byte)e.MessageId, bytes, 0, size);
        };
        RiptideServer.Start(Config.Port, Config.MaxPlayers);
    }

    private void PollNetwork()
    {
        RiptideServer?.Update();
        LiteNetLibServer?.PollEvents();
    }

    private void StopNetwork()
    {
        RiptideServer?.Stop();
        RiptideServer = null;
        RiptideSteamServer = null;
        LiteNetLibServer?.Stop();
        LiteNetLibServer = null;
        foreach (int peerId in _peers.Keys.ToArray())
        {
            RemovePeer(peerId);
        }
    }

    private void RemovePeer(int peerId)
    {
        if (_peers.Remove(peerId, out ConnectedPeer? peer))
        {
            ServerEventBusManager.SendEvent("peer-disconnected", peer, true);
        }
    }

    /// <summary>
    /// Reads a client's message and hands it to the receivers of its key; a request (Get) is
    /// answered by its receiver through SendGetResponseMessage or SendGetResponseError.
    /// </summary>
    private void HandleMessage(ConnectedPeer peer, byte type, byte[] data, int offset, int count)
    {
        using var stream = new MemoryStream(data, offset, count, false);
        using var reader = new BinaryReader(stream, Encoding.UTF8, true);
        var args = new EventBusArgs { Peer = peer };
        bool compressed = (type & Wire.CompressedFlag) != 0;
        type &= 127;
        if (type == (byte)MessageType.Get)
        {
            args.GetId = reader.ReadUInt16();
        }

        string key = reader.ReadString();
        Log(StatsReceived, key, count);

        object? message;
        Stream payload = stream;
        if (compressed)
        {
            // The deserializer seeks in what it reads, so the payload is inflated first.
            payload = new MemoryStream();
            using (var gzip = new GZipStream(stream, CompressionMode.Decompress, true))
            {
                gzip.CopyTo(payload);
            }

            payload.Position = 0;
        }

        _deserializer.Clear();
        message = _deserializer.Deserialize<object>(CandideReflection.Instance, payload, true);

        // A peer that has not joined yet (logging in) is a player with no id.
        ServerGlobals.CurrentPlayer = PlayerServerService.JoinedPlayers.TryGetValue(peer.Id, out ServerJoinedPlayerModel? player)
            ? player
            : new ServerJoinedPlayerModel { Peer = peer };
        ServerGlobals.CurrentPlayerCharacter = PlayerServerService.GetPlayerInfoFromPeerId(peer.Id)?.Player!;

        NetworkEventBusManager.SendEvent(key, message, args);
    }

    #endregion
}
