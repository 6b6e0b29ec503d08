namespace ObteRa.Server;

/// <summary>
/// What the client and the server put on the wire. The type of a message goes in its Riptide id
/// (in the first byte with LiteNetLib); bit 7 of it tells that the payload after the key (or the
/// request id) is gzip-compressed.
/// </summary>
public static class RiptideServer
{
    public enum MessageType : byte
    {
        /// <summary>What a client sends when it names no type; the server takes it as an event.</summary>
        Default = 0,
        /// <summary>[ushort request id][key][message]; answered by a GetResponse or GetResponseError with that id.</summary>
        Get = 1,
        /// <summary>[key][message], handed to the receivers of the key (the client sends its world switch as 2).</summary>
        Event = 2,
        /// <summary>[key][message], from the server.</summary>
        Message = 3,
        /// <summary>As Event, but sent without resends.</summary>
        UnreliableEvent = 4,
        /// <summary>[ushort request id][message]</summary>
        GetResponse = 5,
        /// <summary>[ushort request id][byte reason]</summary>
        GetResponseError = 6,
        /// <summary>[key][bytes the receiver reads itself]</summary>
        Raw = 7,
    }

    public enum Channels : byte
    {
        Default = 0,
    }

    public const byte CompressedFlag = 128;
}
