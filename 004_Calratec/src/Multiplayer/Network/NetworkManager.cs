/*
 * Static client networking hub: StartClient picks a LiteNetLib or Riptide client manager from the
 * configuration, and Update expires pending requests and pumps that manager. SendMessage and Get
 * serialize a key plus payload into one shared stream and hand the bytes to the manager. Get
 * registers a GetResponseHandler under an incrementing ushort id, which the receiving manager
 * looks up when a reply arrives. Debug-only counters record per-key sizes, which
 * GetNetworkStatsText formats alongside transport and hosted-server statistics.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Calratec.DebugTools;
using Calratec.GameModels;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Services;
using Calratec.Scene;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Storage;
using ObteRa.EventBus;
using ObteRa.Helpers;
using ObteRa.Server;
using ObteRa.Server.Network;
using ObteRa.Server.RiptideSteam;
using Riptide;
using Shared.Analytics;
using Shared.Text;
using Client = Riptide.Client;
using DisconnectReason = Calratec.Multiplayer.Services.DisconnectReason;

namespace Calratec.Multiplayer.Network;

public static class NetworkManager
{
    public static IClientManager ClientManager = null;
    public static bool ClientActive = false;

    public static NetworkLib Lib;

    private static readonly CandideSerializer Serializer = new()
    {
        Properties =
        {
            CompactStrings = true,
        },
    };

    /// <summary>
    /// Shared scratch buffer for every send: it is rewound to 0 each time and only the bytes up to
    /// the new Position are transmitted, so sends must not overlap.
    /// </summary>
    private static readonly MemoryStream SerializationStream = new();
    private static readonly ExtendedBinaryWriter BinaryWriter = new(SerializationStream);
    /// <summary>
    /// Maps a request key to the id of its latest exclusive Get, so a newer Get with
    /// ignorePreviousResponses can disable the older handler.
    /// </summary>
    private static readonly Dictionary<string, ushort> ExclusiveGetResponseHandlerIds = new();
    /// <summary>
    /// Pending Get requests by id; entries leave on response, timeout, id reuse, Remove or
    /// disconnect.
    /// </summary>
    public static readonly Dictionary<ushort, GetResponseHandler> ResponseHandlers = new();
    /// <summary>
    /// Pre-incremented in Get, so the first id is 1; after 65535 it wraps to 0.
    /// </summary>
    private static ushort _nextGetHandlerId = 0;
    /// <summary>
    /// Ids are collected during enumeration and removed afterwards, since removing from a
    /// Dictionary while iterating it throws.
    /// </summary>
    private static readonly List<ushort> ToRemoveHandlers = [];

    /// <summary>
    /// Clock that only advances in UpdateResponseHandlers while at least one handler is pending;
    /// handler deadlines are absolute values on this clock.
    /// </summary>
    public static TimeSpan ResponseHandlerTimer;

    public static bool LogNetworkStats = false;
    public static double NetworkStatsLogTime = 0;

    /// <summary>
    /// Per-key totals. Append prints the integer average, the totals and the throughput; e.g.
    /// SizeSum 3000, Count 4 and time 2 s give avg 750 and 1500 bytes per second.
    /// </summary>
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

    public static readonly Dictionary<string, NetworkStat> StatsSent = new();
    public static readonly Dictionary<string, NetworkStat> StatsReceived = new();

    /// <summary>
    /// Expires timed-out Get handlers before pumping the client, and counts stats time only while
    /// logging is on.
    /// </summary>
    public static void Update(TimeSpan elapsedTime)
    {
        UpdateResponseHandlers(elapsedTime);
        if (LogNetworkStats)
        {
            NetworkStatsLogTime += elapsedTime.TotalSeconds;
        }

        if (ClientActive)
        {
            ClientManager.UpdateClient();
        }
    }

    private static void UpdateResponseHandlers(TimeSpan elapsedTime)
    {
        if (ResponseHandlers.Count <= 0)
        {
            return;
        }

        ResponseHandlerTimer += elapsedTime;

        foreach ((ushort id, GetResponseHandler handler) in ResponseHandlers)
        {
            // Example: a 1 s Get made when the timer reads 10 s gets TimeOut 11 s; once
            // accumulated frame time passes 11 s, the handler is collected. Disabled is not
            // checked here, so disabled handlers expire the same way and still get LocalTimeOut.
            if (ResponseHandlerTimer > handler.TimeOut)
            {
                ToRemoveHandlers.Add(id);
                continue;
            }
        }

        foreach (ushort id in ToRemoveHandlers)
        {
            if (ResponseHandlers.Remove(id, out GetResponseHandler handler))
            {
                handler.OnError?.Invoke((byte)ErrorType.LocalTimeOut);
            }
        }

        ToRemoveHandlers.Clear();
    }

    /// <summary>
    /// The Conditional attribute drops calls from builds without DEBUG defined; in DEBUG builds
    /// nothing is recorded unless LogNetworkStats is on.
    /// </summary>
    [Conditional("DEBUG")]
    public static void LogStat(string key, long size)
    {
        if (!LogNetworkStats)
        {
            return;
        }

        if (StatsSent.TryGetValue(key, out NetworkStat stat))
        {
            stat.Count += 1;
            stat.SizeSum += size;
        }
        else
        {
            StatsSent[key] = new NetworkStat
            {
                Key = key,
                Count = 1,
                SizeSum = size,
            };
        }
    }

    [Conditional("DEBUG")]
    public static void LogStatReceived(string key, long size)
    {
        if (!LogNetworkStats)
        {
            return;
        }

        if (StatsReceived.TryGetValue(key, out NetworkStat stat))
        {
            stat.Count += 1;
            stat.SizeSum += size;
        }
        else
        {
            StatsReceived[key] = new NetworkStat
            {
                Key = key,
                Count = 1,
                SizeSum = size,
            };
        }
    }

    /// <summary>
    /// Does nothing if a client is already active. Otherwise it chooses the transport from
    /// config.NetworkLib, with LiteNetLib taking precedence over Riptide; if neither flag is set,
    /// whatever manager was assigned before is started.
    /// </summary>
    public static void StartClient(string address, int port, MultiplayerConfiguration config)
    {
        if (ClientActive)
        {
            return;
        }

        if (config.NetworkLib.UsingLiteNetLib)
        {
            Lib = NetworkLib.LiteNetLib;
            // An existing LiteNetLib manager is reused across starts, while the Riptide branch
            // always builds a new manager around a fresh transport.
            if (ClientManager is not LiteNetLibClientManager)
            {
                ClientManager = new LiteNetLibClientManager();
            }
        }
        else if (config.NetworkLib.UsingRiptide)
        {
            Lib = NetworkLib.Riptide;

            RiptideHelper.InitializeRiptideLogger();

            Riptide.Transports.IClient transport;

            if (config.NetworkLib.UsingSteam)
            {
                SteamServer localHost = null;

                // When hosting locally, this spins for up to one second waiting for the in-process
                // Steam server to exist; if it never appears, null is passed to SteamClient.
                if (ConnectService.State.Localhost)
                {
                    Stopwatch sw = Stopwatch.StartNew();
                    while (BaseServer.Instance.RiptideSteamServer == null)
                    {
                        if (sw.ElapsedMilliseconds >= 1000)
                        {
                            break;
                        }
                    }

                    localHost = BaseServer.Instance.RiptideSteamServer;
                }

                transport = new SteamClient(config.Offline, localHost);
            }
            else
            {
                transport = new Riptide.Transports.Udp.UdpClient();
            }

            ClientManager = new RiptideClientManager(transport);
        }

        ClientManager.StartClient(
            config,
            new ClientConfiguration
            {
                Address = address,
                Port = port,
            }
        );
        ClientActive = true;
    }

    public static void StopClient()
    {
        if (!ClientActive)
        {
            return;
        }

        ClientManager.StopClient();

        ClientActive = false;
    }

    public static void SendMessage(string key, object message, byte type = (byte)RiptideServer.MessageType.Default)
    {
        if (message == null)
        {
            return;
        }

        // Unreliable events are also raised on the local network event bus, even with no active
        // client, and are then sent as ordinary Event messages.
        if (type == (byte)RiptideServer.MessageType.UnreliableEvent)
        {
            Globals.Game.NetworkEventBusManager.SendEvent(key, message);
            type = (byte)RiptideServer.MessageType.Event;
        }

        if (!ClientActive)
        {
            return;
        }

        // Payload layout: an optional type byte (LiteNetLib only; Riptide carries the type as the
        // message id), then the key string, then the serialized message.
        SerializationStream.Position = 0;

        if (Lib.UsingLiteNetLib)
        {
            BinaryWriter.Write(type);
        }

        BinaryWriter.Write(key);

        Serializer.Properties.CompactStrings = true;

        using (Serializer.Serialize(Globals.Reflection, SerializationStream, message, true))
        {
            ClientManager.SendMessage(SerializationStream.GetBuffer(), (int)SerializationStream.Position, type);
        }
    }

    /// <summary>
    /// Sends a request and registers a handler that casts the deserialized response to T. When no
    /// client is active, it returns the shared no-op Default handler without registering it. With
    /// ignorePreviousResponses, the previous exclusive request for the same key is marked Disabled,
    /// so its late response is dropped.
    /// </summary>
    public static GetResponseHandler Get<T>(string key, object message, Action<T> onResponse, float timeOutSeconds = 1f, Action<byte> onError = null, bool ignorePreviousResponses = false, bool silence = false)
    {
        if (!ClientActive)
        {
            return GetResponseHandler.Default;
        }

        if (ignorePreviousResponses)
        {
            if (ExclusiveGetResponseHandlerIds.Remove(key, out ushort val))
            {
                if (ResponseHandlers.TryGetValue(val, out GetResponseHandler handler))
                {
                    handler.Disabled = true;
                }
            }
        }

        GetResponseHandler responseHandler = new GetResponseHandler(response =>
        {
            onResponse((T)response);
        }, timeOutSeconds, onError);
        // If the ushort counter has wrapped onto a still-pending handler, that handler gets
        // LocalTimeOut and is overwritten, with a warning unless silence is set.
        ushort id = ++_nextGetHandlerId;
        if (ResponseHandlers.TryGetValue(id, out GetResponseHandler oldHandler))
        {
            if (!silence) WarningHelper.Warning($"Old response handler found at id {oldHandler.Id}, with timeout {oldHandler.TimeOut}. Make sure your timeouts are not too long!");
            oldHandler.OnError?.Invoke((byte)ErrorType.LocalTimeOut);
        }

        ResponseHandlers[id] = responseHandler;
        responseHandler.Id = id;
        if (ignorePreviousResponses)
        {
            ExclusiveGetResponseHandlerIds[key] = id;
        }

        // Get layout: an optional type byte (LiteNetLib), the ushort id that the response carries
        // back, the key, then the serialized message.
        SerializationStream.Position = 0;

        if (Lib.UsingLiteNetLib)
        {
            BinaryWriter.Write((byte)RiptideServer.MessageType.Get);
        }

        BinaryWriter.Write(id);
        BinaryWriter.Write(key);

        Serializer.Properties.CompactStrings = true;

        using (Serializer.Serialize(Globals.Reflection, SerializationStream, message, true))
        {
            ClientManager.SendMessage(SerializationStream.GetBuffer(), (int)SerializationStream.Position, (byte)RiptideServer.MessageType.Get);
        }

        return responseHandler;
    }


    /// <summary>
    /// CallerMemberName fills methodName with the calling member's name, which is passed to
    /// ConnectService as the desync context.
    /// </summary>
    public static void Desynced([System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
    {
        ConnectService.ErrorDisconnect(DisconnectReason.Desync, methodName);
    }

    /// <summary>
    /// Event-bus subscriber for "we-disconnected" on the client bus; pending handlers are dropped
    /// without invoking their OnError.
    /// </summary>
    [EventBus("we-disconnected", true, "client-bus")]
    private static void WeDisconnected(DisconnectReason reason)
    {
        ResponseHandlers.Clear();
    }

    public static int GetRoundTripTimeMilliseconds()
    {
        if (!ClientActive)
        {
            return -1;
        }

        if (ClientManager is RiptideClientManager riptideClientManager)
        {
            return riptideClientManager.Client.RTT;
        }

        return -1;
    }

    public static void EnableNetworkStats()
    {
        LogNetworkStats = true;
        if (ClientActive && ClientManager is LiteNetLibClientManager enetClientManager)
        {
            enetClientManager.Client.EnableStatistics = true;
        }
    }

    public static void DisableNetworkStats()
    {
        LogNetworkStats = false;
        if (ClientActive && ClientManager is LiteNetLibClientManager enetClientManager)
        {
            enetClientManager.Client.EnableStatistics = false;
        }
    }

    public static void ResetNetworkStats()
    {
        NetworkStatsLogTime = 0;
        StatsSent.Clear();
        StatsReceived.Clear();

        if (ClientActive && ClientManager is LiteNetLibClientManager enetClientManager)
        {
            enetClientManager.Client.Statistics.Reset();
        }
    }

    /// <summary>
    /// Appends client per-key stats, transport totals and, when this process hosts the server,
    /// server per-key and per-connection statistics to s. It then returns the builder's whole text,
    /// including anything it held before.
    /// </summary>
    public static string GetNetworkStatsText(StringBuilder s)
    {
        s.Append("Client Sent:\n");
        foreach (var stat in StatsSent.Values)
        {
            stat.Append(s, NetworkStatsLogTime);
        }

        s.Append("\nClient Received:\n");
        foreach (var stat in StatsReceived.Values)
        {
            stat.Append(s, NetworkStatsLogTime);
        }

        if (ClientManager is LiteNetLibClientManager enetClientManager)
        {
            s.Append("\nClient Statistics:\n");
            s.Append($"--Total--\n{enetClientManager.Client.Statistics.ToReadableString(NetworkStatsLogTime)}\n");
        }
        else if (ClientManager is RiptideClientManager riptideClientManager)
        {
            s.Append("\nClient Statistics:\n");
            s.Append($"--Total--\n{riptideClientManager.Client.Connection.Metrics.ToReadableString(NetworkStatsLogTime)}\n");
        }

        if (LocalHostServerManager.StartedServer)
        {
            s.Append("\nServer Sent:\n");
            // Values are copied to arrays before iterating, so additions to the server's
            // dictionaries during the loop don't invalidate enumeration.
            foreach (var stat in BaseServer.StatsSent.Values.ToArray())
            {
                stat.Append(s, NetworkStatsLogTime);
            }

            s.Append("\nServer Sent (Get Responses):\n");
            foreach (var stat in BaseServer.GetResponseStats.Values.ToArray())
            {
                stat.Append(s, NetworkStatsLogTime);
            }

            s.Append("\nServer Received:\n");
            foreach (var stat in BaseServer.StatsReceived.Values.ToArray())
            {
                stat.Append(s, NetworkStatsLogTime);
            }

            if (BaseServer.Instance.Lib.UsingLiteNetLib)
            {
                s.Append("\nServer Statistics:\n");
                s.Append($"--Total--\n{BaseServer.Instance.LiteNetLibServer.Statistics.ToReadableString(NetworkStatsLogTime)}\n");
                foreach (var riptideClient in BaseServer.Instance.LiteNetLibServer)
                {
                    s.Append($"--{riptideClient}--\n{riptideClient.Statistics.ToReadableString(NetworkStatsLogTime)}\n");
                }
            }
            else if (BaseServer.Instance.Lib.UsingRiptide)
            {
                s.Append("\nServer Statistics:\n");
                foreach (var riptideClient in BaseServer.Instance.RiptideServer.Clients)
                {
                    s.Append($"--{riptideClient}--\n{riptideClient.Metrics.ToReadableString(NetworkStatsLogTime)}\n");
                }
            }
        }

        return s.ToString();
    }
}

/// <summary>
/// Callback pair for one pending Get: OnResponse receives the deserialized object, and OnError
/// receives an ErrorType or a reason byte supplied by the server.
/// </summary>
public class GetResponseHandler
{
    public readonly Action<object> OnResponse;
    public readonly Action<byte> OnError;
    public TimeSpan TimeOut;
    public ushort Id;
    /// <summary>
    /// Set by a newer exclusive Get; the receiver then consumes the response without invoking
    /// either callback.
    /// </summary>
    public bool Disabled;

    public GetResponseHandler(Action<object> onResponse, float timeOutSeconds = 1f, Action<byte> onError = null)
    {
        OnResponse = onResponse;
        OnError = onError;
        TimeOut = NetworkManager.ResponseHandlerTimer + TimeSpan.FromSeconds(timeOutSeconds);
    }

    /// <summary>
    /// Unregisters by Id, so a later response with that id is reported as having no handler.
    /// </summary>
    public void Remove()
    {
        NetworkManager.ResponseHandlers.Remove(Id);
    }

    public static readonly GetResponseHandler Default = new GetResponseHandler(_ => { });
}
