using System.Reflection;
using DorleZa.Shared.Helpers;

namespace ObteRa.EventBus;

/// <summary>
/// One event bus: the methods marked [EventBus] for it, found by Subscribe, and handlers added at
/// run time, each receiving the events sent under its key. A handler takes the event's message,
/// and may take the EventBusArgs that came with it as a second parameter.
/// </summary>
public class EventBusManager
{
    private sealed class Receiver(MethodInfo? method, Delegate? handler, bool receiveFromLocalhost, bool ignoreRemote = false)
    {
        public readonly MethodInfo? Method = method;
        public readonly Delegate? Handler = handler;
        public readonly bool ReceiveFromLocalhost = receiveFromLocalhost;
        public readonly bool IgnoreRemote = ignoreRemote;
        public readonly ParameterInfo[] Parameters = (method ?? handler!.Method).GetParameters();
    }

    private readonly Dictionary<string, List<Receiver>> _receivers = new();

    /// <summary>
    /// Adds every static method of the assembly marked [EventBus] for the named bus; a null bus is
    /// the network bus.
    /// </summary>
    public void Subscribe(Assembly assembly, string? bus = null)
    {
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (Type type in assembly.GetTypes())
        {
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                foreach (EventBusAttribute attribute in method.GetCustomAttributes<EventBusAttribute>())
                {
                    if (attribute.Bus == bus)
                    {
                        Add(attribute.Key, new Receiver(method, null, attribute.ReceiveFromLocalhost, attribute.IgnoreRemote));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a handler that Unsubscribe can take away again; it also gets the events sent from this
    /// machine.
    /// </summary>
    public void SubscribeUnsubscribable<T>(string key, Action<T> handler)
    {
        Add(key, new Receiver(null, handler, true));
    }

    public void Unsubscribe<T>(string key, Action<T> handler)
    {
        if (_receivers.TryGetValue(key, out List<Receiver>? receivers))
        {
            receivers.RemoveAll(r => Equals(r.Handler, handler));
        }
    }

    /// <summary>
    /// Hands the message to the receivers of the key. An event sent from this machine
    /// (receiveFromLocalhost) reaches only the receivers that take such events, and the others
    /// only those that do not ignore remote ones.
    /// </summary>
    public void SendEvent(string key, object? message = null, bool receiveFromLocalhost = false)
    {
        SendEvent(key, message, null, receiveFromLocalhost);
    }

    public void SendEvent(string key, object? message, EventBusArgs? args, bool receiveFromLocalhost = false)
    {
        if (!_receivers.TryGetValue(key, out List<Receiver>? receivers))
        {
            return;
        }

        // A copy, so that a handler may subscribe or unsubscribe while the event goes round.
        foreach (Receiver receiver in receivers.ToArray())
        {
            if (receiveFromLocalhost ? !receiver.ReceiveFromLocalhost : receiver.IgnoreRemote)
            {
                continue;
            }

            if (!TryGetArguments(receiver.Parameters, message, args, out object?[] arguments))
            {
                WarningHelper.Warning($"Event '{key}' carries a {message?.GetType().Name ?? "null"}, which its receiver {(receiver.Method ?? receiver.Handler!.Method).Name} does not take.");
                continue;
            }

            if (receiver.Handler != null)
            {
                receiver.Handler.DynamicInvoke(arguments);
            }
            else
            {
                receiver.Method!.Invoke(null, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }
    }

    private void Add(string key, Receiver receiver)
    {
        if (!_receivers.TryGetValue(key, out List<Receiver>? receivers))
        {
            _receivers[key] = receivers = new List<Receiver>();
        }

        receivers.Add(receiver);
    }

    private static bool TryGetArguments(ParameterInfo[] parameters, object? message, EventBusArgs? args, out object?[] arguments)
    {
        arguments = new object?[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            if (type == typeof(EventBusArgs))
            {
                arguments[i] = args ?? new EventBusArgs();
            }
            else if (message != null && type.IsInstanceOfType(message))
            {
                arguments[i] = message;
            }
            else if (message == null || message is string { Length: 0 })
            {
                // Events without a message (null or the empty string) reach handlers of any type
                // with that type's default value.
                arguments[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            else
            {
                return false;
            }
        }

        return true;
    }
}
