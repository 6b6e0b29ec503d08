/*
 * Riptide implementation of the client manager. StartClient builds a Client over the injected
 * transport and connects with the connection key as handshake data. SendMessage wraps
 * NetworkManager's serialized bytes in a Riptide message whose id is the message type, and
 * HandleNetworkReceiveEvent reverses that framing. Incoming bytes are copied into one reusable
 * buffer per manager, optionally gunzipped into a second shared stream, deserialized, and routed
 * to NetworkManager.ResponseHandlers for Get replies or to the network event bus otherwise.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text;
using Calratec.DebugTools;
using Calratec.GameModels;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Services;
using Calratec.Scene;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization;
using ObteRa.Server;
using ObteRa.Server.Network;
using Microsoft.Xna.Framework;
using Riptide;
using Shared.Analytics;
using Shared.Text;
using DisconnectReason = Riptide.DisconnectReason;

namespace Calratec.Multiplayer.Network;

public class RiptideClientManager : IClientManager
{
    public Client Client;

    public Connection Server;
    private readonly Riptide.Transports.IClient _transport;
    public CandideDeserializer Deserializer;
    public MultiplayerConfiguration Config;
    /// <summary>
    /// Decompression target reused by every compressed message, created with a 1,048,576-byte size
    /// argument.
    /// </summary>
    private readonly BetterMemoryStream _decompressStream = new(1048576);


    public RiptideClientManager(Riptide.Transports.IClient transport)
    {
        _transport = transport;
    }

    public void StartClient(MultiplayerConfiguration config, ClientConfiguration clientConfig)
    {
        // A new Deserializer and Client are created on each start, but the receive buffer is
        // allocated only on the first start of this instance, sized to
        // RiptideHelper.MaxMessageSize.
        Deserializer = new CandideDeserializer(Globals.GraphicsDevice, Globals.ContentManager);
        Config = config;
        Client = new Client(_transport);
        if (_readMessageBytes == null)
        {
            _readMessageBytes = new byte[RiptideHelper.MaxMessageSize];
            _messageStream = new BetterMemoryStream(_readMessageBytes);
            _messageReader = new BinaryReader(_messageStream, Encoding.UTF8, true);
        }

        Message message = Message.Create();
        message.AddString(config.ConnectionKey);

        int timeOutInSeconds = 5;
        if (clientConfig.Address == "127.0.0.1")
        {
            timeOutInSeconds = 1000;
        }

        Client.MessageReceived += HandleNetworkReceiveEvent;
        Client.Disconnected += ListenerOnPeerDisconnectedEvent;
        Client.Connected += ListenerOnPeerConnectedEvent;
        Client.ConnectionFailed += static (_, _) =>
        {
            ConnectService.ErrorDisconnect(Multiplayer.Services.DisconnectReason.ConnectionError);
        };

        // The last argument, false, turns off Riptide's attribute message handlers, so all
        // messages arrive through the MessageReceived event subscribed above.
        bool connected = Client.Connect(
            $"{clientConfig.Address}:{clientConfig.Port}",
            timeOutInSeconds,
            (byte)RiptideServer.Channels.Default,
            message,
            false
        );

        // A false result from Connect is reported as an invalid-address disconnect; later failures
        // arrive through ConnectionFailed.
        if (!connected)
        {
            ConnectService.ErrorDisconnect(Multiplayer.Services.DisconnectReason.InvalidConnectionAddress, StringDefinitions.GetString("ConnectionError_InvalidAddress"));
        }
    }

    /// <summary>
    /// Every message goes out in Unreliable send mode with the type as its id. Four reserved bits
    /// precede the raw payload, matching the four bits skipped on receive, and AddBytes writes no
    /// length prefix.
    /// </summary>
    public void SendMessage(byte[] data, int position, byte type)
    {
        Message message = Message.Create(MessageSendMode.Unreliable, type);

        message.ReserveBits(4);
        message.AddBytes(data, 0, position, false);

        Client.Send(message, true);
    }

    /// <summary>
    /// Returns at once when no client exists. Otherwise it detaches the three named handlers,
    /// disconnects, and drops the Client so the next start builds a new one.
    /// </summary>
    public void StopClient()
    {
        if (Client == null)
        {
            return;
        }


        Client.MessageReceived -= HandleNetworkReceiveEvent;
        Client.Disconnected -= ListenerOnPeerDisconnectedEvent;
        Client.Connected -= ListenerOnPeerConnectedEvent;

        Client.Disconnect();
        Client = null;
    }

    public void UpdateClient()
    {
        Client.Update();
    }

    /// <summary>
    /// A negative smoothed round-trip time means none has been measured yet, so null is returned.
    /// </summary>
    public float? GetPingMilliseconds()
    {
        short ping = Client.SmoothRTT;
        if (ping < 0)
        {
            return null;
        }

        return ping;
    }

    /// <summary>
    /// Receive buffer, with its stream and reader, shared by every incoming message of this
    /// manager; the reader is created with leaveOpen true.
    /// </summary>
    private byte[] _readMessageBytes;

    private BetterMemoryStream _messageStream;

    private BinaryReader _messageReader;

    private void HandleNetworkReceiveEvent(
        object sender,
        Riptide.MessageReceivedEventArgs messageReceivedEventArgs
    )
    {
        Message message = messageReceivedEventArgs.Message;
        ushort type = messageReceivedEventArgs.MessageId;

        // Messages with fewer than 8 unread bits are dropped before the reserved bits are skipped.
        if (message.UnreadBits < 8)
        {
            return;
        }

        // The id's high bit flags a gzipped body and the low 7 bits give the type; e.g. id 133 is
        // compressed type 5, and id 5 is uncompressed type 5.
        bool compressed = (type & 128) != 0;
        type &= 127;

        message.SkipBits(4);

        // Counts the whole bytes left after the 4 reserved bits, e.g. 84 unread bits gives 10
        // bytes, and leftover bits are ignored. Setting the stream length to size stops reads at
        // the payload end.
        int size = message.UnreadBits / 8;

        message.GetBytes(size, _readMessageBytes, 0);
        _messageStream.Position = 0;
        _messageStream.SetLength(size);
        BetterMemoryStream messageBytes = _messageStream;
        BinaryReader r = _messageReader;

        // Only Get responses and Get errors are handled before the connection reaches the Playing
        // step; every other type is dropped until then.
        if (!(type is (ushort)RiptideServer.MessageType.GetResponse or (ushort)RiptideServer.MessageType.GetResponseError) && ConnectService.State.Step != ConnectionStep.Playing)
        {
            return;
        }

        switch (type)
        {
            case (ushort)RiptideServer.MessageType.Message:
                {
                    // The key is read uncompressed; only the bytes after it go through
                    // DecompressMessage.
                    string key = r.ReadString();
                    BetterMemoryStream stream = DecompressMessage(messageBytes, _decompressStream, compressed, key, type, size);

                    // Clear resets the shared deserializer before each message; a null result is
                    // dropped without raising an event.
                    Deserializer.Clear();
                    object clientMessage = Deserializer.Deserialize<object>(Globals.Reflection, stream, true);
                    if (clientMessage == null)
                    {
                        return;
                    }

                    SendEvent(key, clientMessage, messageBytes, compressed, type, size);
                    break;
                }
            case (ushort)RiptideServer.MessageType.GetResponse:
                {
                    ushort id = r.ReadUInt16();
                    if (!NetworkManager.ResponseHandlers.TryGetValue(id, out GetResponseHandler handler))
                    {
                        WarningHelper.Warning($"Received get response but did not have response handler {handler}");
                        break;
                    }

                    // The handler is removed before the Disabled check, so a superseded request is
                    // consumed silently and cannot time out later.
                    NetworkManager.ResponseHandlers.Remove(id);

                    if (handler.Disabled)
                    {
                        break;
                    }

                    BetterMemoryStream stream = DecompressMessage(messageBytes, _decompressStream, compressed, "get-response", type, size);

                    Deserializer.Clear();
                    object clientMessage = Deserializer.Deserialize<object>(Globals.Reflection, stream, true);
                    if (clientMessage == null)
                    {
                        handler.OnError?.Invoke((byte)ErrorType.InvalidResponse);
                        break;
                    }

                    handler.OnResponse(clientMessage);
                    break;
                }
            case (ushort)RiptideServer.MessageType.GetResponseError:
                {
                    ushort id = r.ReadUInt16();
                    if (!NetworkManager.ResponseHandlers.TryGetValue(id, out GetResponseHandler handler))
                    {
                        WarningHelper.Warning($"Received get response but did not have response handler {handler}");
                        break;
                    }

                    NetworkManager.ResponseHandlers.Remove(id);

                    if (handler.Disabled)
                    {
                        break;
                    }

                    // Error bodies are never decompressed: the byte after the id is passed as-is
                    // to OnError.
                    byte reason = r.ReadByte();

                    handler.OnError?.Invoke(reason);
                    break;
                }

            case (ushort)RiptideServer.MessageType.Event:
            case (ushort)RiptideServer.MessageType.UnreliableEvent:
            {
                string key = r.ReadString();
                BetterMemoryStream stream = DecompressMessage(messageBytes, _decompressStream, compressed, key, type, size);
                Deserializer.Clear();
                object clientMessage = Deserializer.Deserialize<object>(Globals.Reflection, stream, true);
                if (clientMessage == null)
                {
                    return;
                }
                
                SendEvent(key, clientMessage, messageBytes, compressed, type, size);
                break;
            }

            case (ushort)RiptideServer.MessageType.Raw:
            {
                string key = r.ReadString();
                BetterMemoryStream stream = DecompressMessage(messageBytes, _decompressStream, compressed, key, type, size);
                // Raw payloads bypass the deserializer; only key "ei" is handled, by passing the
                // possibly decompressed stream to EntityService.
                if (key == "ei")
                {
                    EntityService.OnReceive_EntitiesInfo2(stream);
                }

                break;
            }

            default:
                WarningHelper.Warning($"Received unknown message type {type} from host");
                break;
        }
    }

    /// <summary>
    /// Raises the event on the network event bus and catches anything a subscriber throws. Unless
    /// TamperChecker returns 1 to 4, the error is tracked with diagnostics and up to the first 1024
    /// bytes of the raw received payload in Base64; e.g. a 3000-byte message yields 1024 bytes.
    /// </summary>
    public static void SendEvent(string key, object message, BetterMemoryStream messageBytes, bool compressed, ushort type, int messageSize)
    {
        try
        {
            Globals.Game.NetworkEventBusManager.SendEvent(key, message);
        }
        catch (Exception ex)
        {
            WarningHelper.Warning(
                $"Error on received network message:\n{ex}"
            );
            int tamperedCheck = (int)TamperChecker.IsGameLikelyTamperedWith(ex);
            if (tamperedCheck is >= 1 and <= 4)
            {
                return;
            }

            string additionalInfo = $"Info:\r\nController: {CandideUI.CandideUiSystem.ControllerEnabled}\r\nHosting: {LocalHostServerManager.StartedServer}\r\nPlayer Count: {GameState.PlayerCharacters?.Count}\r\nTime Played In Session: {PlayerGameState.TimePlayedInSession / 3600d:F2} (hours)\r\nGame Up-time: {Globals.GameTime.TotalGameTime.TotalHours:F2} (hours)\r\nCurrent Scene: {GameSceneManager.GameSceneGame.CurrentScene?.GetType().Name}\r\nDebug: {Globals.Debug} ({GameState.LocalPlayer?.Character?.Character?.HadDebugActivated})\r\nModded: {GameState.GameDescription?.Modded}\r\nTampered: {tamperedCheck}\r\nLocale: {System.Globalization.CultureInfo.CurrentCulture.Name}";
            messageBytes.Position = 0;
            AnalyticsManager.TrackError(
                $"Context: Key '{key}', Message Object: '{message?.GetType() ?? (object)"null"}' Message Type: {type}, MessageSize: {ByteSizeHelper.GetBytesReadable(messageSize)}, Compressed: {compressed}\n \nData: ```{Convert.ToBase64String(messageBytes.ToArray().AsSpan(..Math.Min(1024, messageSize)))}```\nError: ```{ex}```\n{additionalInfo}"
            );
        }
    }

    /// <summary>
    /// When the message is not compressed, returns the original stream, positioned after the key.
    /// Otherwise it gunzips from the current position into decompressStream, leaving the source
    /// open, and returns decompressStream rewound to 0, even after a failed decompression.
    /// </summary>
    public static BetterMemoryStream DecompressMessage(BetterMemoryStream memoryStream, BetterMemoryStream decompressStream, bool compressed, string key, ushort type, int messageSize)
    {
        if (!compressed)
        {
            return memoryStream;
        }

        int startPosition = (int)memoryStream.Position;

        decompressStream.Position = 0;
        try
        {
            using GZipStream gz = new GZipStream(memoryStream, CompressionMode.Decompress, true);
            gz.CopyTo(decompressStream);
        }
        catch (Exception ex)
        {
            // Reports only the compressed part; e.g. messageSize 200 with a 5-byte key gives
            // startPosition 5 and 195 encoded bytes. Reporting is skipped when TamperChecker
            // returns 1 to 4.
            string base64 = Convert.ToBase64String(memoryStream.ToArray().AsSpan(startPosition, messageSize - startPosition));

            int tamperedCheck = (int)TamperChecker.IsGameLikelyTamperedWith(ex);
            if (tamperedCheck is < 1 or > 4)
            {
                string additionalInfo = $"Info:\r\nController: {CandideUI.CandideUiSystem.ControllerEnabled}\r\nHosting: {LocalHostServerManager.StartedServer}\r\nPlayer Count: {GameState.PlayerCharacters?.Count}\r\nTime Played In Session: {PlayerGameState.TimePlayedInSession / 3600d:F2} (hours)\r\nGame Up-time: {Globals.GameTime.TotalGameTime.TotalHours:F2} (hours)\r\nCurrent Scene: {GameSceneManager.GameSceneGame.CurrentScene?.GetType().Name}\r\nDebug: {Globals.Debug} ({GameState.LocalPlayer?.Character?.Character?.HadDebugActivated})\r\nModded: {GameState.GameDescription?.Modded}\r\nTampered: {tamperedCheck}\r\nLocale: {System.Globalization.CultureInfo.CurrentCulture.Name}";
                AnalyticsManager.TrackError(
                    $"Context: Key '{key}', Message Type: {type}, MessageSize: {ByteSizeHelper.GetBytesReadable(messageSize)}, StartPosition: {startPosition}\n \nData: ```{base64}```\nError: ```{ex}```\n{additionalInfo}"
                );
            }
        }

        decompressStream.Position = 0;

        return decompressStream;
    }

    private void ListenerOnPeerDisconnectedEvent(object sender, DisconnectedEventArgs disconnectedEventArgs)
    {
        DisconnectReason reason = disconnectedEventArgs.Reason;

        Server = null;
        ConnectService.ServerDisconnected(reason.ToDisconnectReason());
    }

    private void ListenerOnPeerConnectedEvent(object sender, EventArgs eventArgs)
    {
        Server = Client.Connection;
        // Config.TimeOut becomes Riptide's TimeoutTime in milliseconds, e.g. 10 s gives 10000. It
        // is set before ConnectService is told the connection is up.
        int timeOut = (int)Config.TimeOut.TotalMilliseconds;
        Client.TimeoutTime = timeOut;

        ConnectService.ServerConnected();
    }
}
