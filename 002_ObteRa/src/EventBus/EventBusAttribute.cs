namespace ObteRa.EventBus;

/// <summary>
/// Marks a static method as the receiver of the event with the given key on the named bus; a null
/// bus is the network bus. With receiveFromLocalhost the method also gets events sent from this
/// machine; with ignoreRemote it gets only those. A blocking receiver is one the sender waits on
/// (the event is handled at once, in order), and a client listener one that listens on the client
/// of the game.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class EventBusAttribute(string key, bool receiveFromLocalhost = false, string? bus = null,
    bool blocking = false, bool isClientListener = false, bool ignoreRemote = false) : Attribute
{
    public string Key { get; } = key;
    public bool ReceiveFromLocalhost { get; } = receiveFromLocalhost || ignoreRemote;
    public string? Bus { get; } = bus;
    public bool Blocking { get; } = blocking;
    public bool IsClientListener { get; } = isClientListener;
    public bool IgnoreRemote { get; } = ignoreRemote;
}
