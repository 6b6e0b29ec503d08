// Stand-in for the Riptide networking library: what its events hand on, and the log it writes to.
namespace Riptide;

/// <summary>
/// The first two end a connection attempt; the others end a connection.
/// </summary>
public enum DisconnectReason
{
    /// <summary>The server never answered the connection attempts.</summary>
    NeverConnected,
    ConnectionRejected,
    /// <summary>The socket failed.</summary>
    TransportError,
    /// <summary>Nothing was heard from the peer for longer than its TimeoutTime.</summary>
    TimedOut,
    /// <summary>The server disconnected this client.</summary>
    Kicked,
    ServerStopped,
    /// <summary>The peer disconnected by itself.</summary>
    Disconnected,
}

public class MessageReceivedEventArgs : EventArgs
{
    public MessageReceivedEventArgs(Connection fromConnection, ushort messageId, Message message)
    {
        FromConnection = fromConnection;
        MessageId = messageId;
        Message = message;
    }

    public Connection FromConnection { get; }
    public ushort MessageId { get; }
    /// <summary>
    /// Read from just after the id; released once the event's handlers have run.
    /// </summary>
    public Message Message { get; }
}

public class DisconnectedEventArgs : EventArgs
{
    public DisconnectedEventArgs(DisconnectReason reason)
    {
        Reason = reason;
    }

    public DisconnectReason Reason { get; }
}

public class ServerConnectedEventArgs : EventArgs
{
    public ServerConnectedEventArgs(Connection client)
    {
        Client = client;
    }

    public Connection Client { get; }
}

public class ServerDisconnectedEventArgs : EventArgs
{
    public ServerDisconnectedEventArgs(Connection client)
    {
        Client = client;
    }

    public Connection Client { get; }
}

/// <summary>
/// Where the library writes what happens to its connections; nowhere until Initialize.
/// </summary>
public static class RiptideLogger
{
    private static Action<string>? _log;
    private static bool _includeTimestamps;

    public static void Initialize(Action<string> logMethod, bool includeTimestamps)
    {
        _log = logMethod;
        _includeTimestamps = includeTimestamps;
    }

    internal static void Log(string text)
    {
        _log?.Invoke(_includeTimestamps ? $"[{DateTime.Now:HH:mm:ss}] {text}" : text);
    }
}
