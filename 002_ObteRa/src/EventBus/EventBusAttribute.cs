namespace ObteRa.EventBus;

/// <summary>
/// Marks a static method as the receiver of the event with the given key on the named bus; a null
/// bus is the network bus. With receiveFromLocalhost the method also gets events sent from this
/// machine.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class EventBusAttribute(string key, bool receiveFromLocalhost = false, string? bus = null) : Attribute
{
    public string Key { get; } = key;
    public bool ReceiveFromLocalhost { get; } = receiveFromLocalhost;
    public string? Bus { get; } = bus;
}
