using System;
using System.IO;
using ObteRa.Server;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization;
using Calratec.Multiplayer.Services;
using Calratec.Multiplayer.Network;
using ObteRa.Server.Network;
using LiteNetLib;
using LiteNetLib.Utils;
using Steamworks;
using Calratec.GameModels.Services;
using Shared.Steam;

namespace Calratec.Multiplayer.Network;

public class LiteNetLibClientManager : IClientManager
{
    /// <summary>
    /// One stream reused by every DecompressMessage call in this class, so no new buffer is
    /// allocated per packet.
    /// </summary>
    private readonly BetterMemoryStream _decompressStream = new(1048576);
    public NetManager Client;

    public NetPeer Server;
    public CandideDeserializer Deserializer;

    public void StartClient(MultiplayerConfiguration config, ClientConfiguration clientConfig)
    {
        Deserializer = new CandideDeserializer(Globals.GraphicsDevice, Globals.ContentManager);
        var listener = new EventBasedNetListener();
        Client = new NetManager(listener)
        {
            EnableStatistics = NetworkManager.LogNetworkStats,
            SimulateLatency = false,
            SimulationMaxLatency = 1000,
            SimulationMinLatency = 1000
        };
        Client.Start();
        Client.Connect(clientConfig.Address, clientConfig.Port, config.ConnectionKey);
        if (clientConfig.Address == "127.0.0.1")
        {
            Client.MaxConnectAttempts = 1000;
        }

        // LiteNetLib raises listener events only from PollEvents, so attaching handlers after
        // Connect still catches the first connect and receive.
        listener.NetworkReceiveEvent += HandleNetworkReceiveEvent;
        listener.PeerDisconnectedEvent += ListenerOnPeerDisconnectedEvent;
        listener.PeerConnectedEvent += ListenerOnPeerConnectedEvent;
    }

    /// <summary>
    /// Call this regularly. Every receive, connect and disconnect handler runs inside this call, on
    /// the caller's thread.
    /// </summary>
    public void UpdateClient()
    {
        Client.PollEvents();
    }

    public float? GetPingMilliseconds()
    {
        return null;
    }

    /// <summary>
    /// Client is null afterwards, so UpdateClient throws until StartClient runs again.
    /// </summary>
    public void StopClient()
    {
        Client.Stop();
        Client = null;
    }

    /// <summary>
    /// Replays a base64 packet from the clipboard as a timestamped type 3 event. The data must
    /// start at the id string, without the type byte.
    /// </summary>
    public void DebugClipboardMessage()
    {
        var data = Convert.FromBase64String(CandideUI.Text.TextCopy.Clipboard.GetText());
        var count = data.Length;
        using var stream = new BetterMemoryStream(data, 0, count);
        using var reader = new BinaryReader(stream);
        const byte type = 3;
        const bool useTimestamp = true;
        string id = reader.ReadString();

        var messageData = RiptideClientManager.DecompressMessage(stream, _decompressStream, useTimestamp,
            id,
            type,
            count);

        Deserializer.Clear();
        var message = Deserializer.Deserialize<object>(Globals.Reflection, messageData, true);

        if (message == null)
            return;

        RiptideClientManager.SendEvent(id, message, stream, useTimestamp, type, count);
    }

    private void HandleNetworkReceiveEvent(NetPeer peer, NetPacketReader reader, byte channel,
        DeliveryMethod deliveryMethod)
    {
        // User data starts after LiteNetLib's header. For example, RawDataSize 120 with
        // UserDataOffset 4 gives count 116.
        var count = reader.RawDataSize - reader.UserDataOffset;
        using var stream = new BetterMemoryStream(reader.RawData, reader.UserDataOffset, count);
        using var binaryReader = new BinaryReader(stream);

        var type = binaryReader.ReadByte();

        // The high bit flags a timestamp and the low 7 bits hold the type. For example, byte 131
        // means a timestamp and type 3.
        bool useTimestamp = (type & 128) != 0;
        type &= 127;

        // Until the connection reaches Playing, only types 5 and 6 (replies to requests) are
        // handled.
        var allowedWhenLoading = type is 5 or 6;
        if (!allowedWhenLoading && ConnectService.State.Step != ConnectionStep.Playing) return;
        switch (type)
        {
            case 3:
            {
                string id = binaryReader.ReadString();

                var messageData = RiptideClientManager.DecompressMessage(stream, _decompressStream, useTimestamp,
                    id,
                    type,
                    count);

                Deserializer.Clear();
                var message = Deserializer.Deserialize<object>(Globals.Reflection, messageData, true);

                if (message == null)
                {
                    reader.Recycle();
                    return;
                }

                RiptideClientManager.SendEvent(id, message, stream, useTimestamp, type, count);
                reader.Recycle();
                break;
            }
            case 5:
            {
                var responseId = binaryReader.ReadUInt16();
                if (!NetworkManager.ResponseHandlers.TryGetValue(responseId, out var responseHandler))
                {
                    WarningHelper.Warning($"Received get response but did not have response handler {responseId}");
                    reader.Recycle();
                    return;
                }

                // The handler is removed before the Disabled check and decoding, so each id is
                // answered once. A repeated reply with the same id only logs the warning.
                NetworkManager.ResponseHandlers.Remove(responseId);

                if (responseHandler.Disabled)
                {
                    reader.Recycle();
                    return;
                }

                var messageData = RiptideClientManager.DecompressMessage(stream, _decompressStream, useTimestamp,
                    "get-response",
                    type,
                    count);

                Deserializer.Clear();
                var message = Deserializer.Deserialize<object>(Globals.Reflection, messageData, true);

                // A body that deserializes to null is reported through OnError, never OnResponse.
                if (message == null)
                {
                    responseHandler.OnError?.Invoke(3);
                    reader.Recycle();
                    return;
                }

                responseHandler.OnResponse(message);
                reader.Recycle();
                break;
            }
            case 6:
            {
                // This is an error reply: the response id followed by one error byte, with no
                // compressed body.
                var responseId = binaryReader.ReadUInt16();

                if (!NetworkManager.ResponseHandlers.TryGetValue(responseId, out var responseHandler))
                {
                    WarningHelper.Warning($"Received get response but did not have response handler {responseId}");
                    reader.Recycle();
                    return;
                }

                NetworkManager.ResponseHandlers.Remove(responseId);

                if (responseHandler.Disabled)
                {
                    reader.Recycle();
                    return;
                }

                var responseError = binaryReader.ReadByte();

                responseHandler.OnError?.Invoke(responseError);
                reader.Recycle();
                break;
            }
            // Types 1 and 8 are handled exactly like type 3.
            case 1:
            case 8:
            {
                string id = binaryReader.ReadString();

                var messageData = RiptideClientManager.DecompressMessage(stream, _decompressStream, useTimestamp,
                    id,
                    type,
                    count);

                Deserializer.Clear();
                var message = Deserializer.Deserialize<object>(Globals.Reflection, messageData, true);

                if (message == null)
                {
                    reader.Recycle();
                    return;
                }

                RiptideClientManager.SendEvent(id, message, stream, useTimestamp, type, count);
                reader.Recycle();
                break;
            }
            // Type 7 data is never deserialized. The raw decompressed bytes go to the entity
            // service, and only for id "ei"; other ids are ignored.
            case 7:
            {
                string id = binaryReader.ReadString();

                var messageData = RiptideClientManager.DecompressMessage(stream, _decompressStream, useTimestamp,
                    id,
                    type,
                    count);

                if (id == "ei")
                {
                    EntityService.OnReceive_EntitiesInfo2(messageData);
                }

                reader.Recycle();
                break;
            }
            default:
                WarningHelper.Warning($"Received unknown message type {type} from host");
                reader.Recycle();
                break;
        }
    }


    private void ListenerOnPeerDisconnectedEvent(NetPeer peer, DisconnectInfo disconnectinfo)
    {
        // Cleared first so SendMessage drops anything sent while the disconnect is handled.
        Server = null;
        ConnectService.ServerDisconnected(disconnectinfo.Reason.ToDisconnectReason());
    }

    private void ListenerOnPeerConnectedEvent(NetPeer peer)
    {
        Server = peer;
        ConnectService.ServerConnected();
        // Rich presence is set only for online games with Steam running.
        if (!ConnectService.State.Config.Offline && SteamManager.Initialized)
        {
            SteamFriends.SetRichPresence("connect", "i" + peer.Address + ":" + peer.Port);
        }
    }

    /// <summary>
    /// Sends bytes 0 to position, so position is the message length. Nothing is sent while no
    /// server peer is connected.
    /// </summary>
    public void SendMessage(byte[] message, int position, byte type)
    {
        Server?.Send(message, 0, position, DeliveryMethod.ReliableOrdered);
    }
}
