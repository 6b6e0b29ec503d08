using ObteRa.Server;

namespace ObteRa;

/// <summary>
/// How the player's actions go out: a reliable event, one of the message types of RiptideServer,
/// under the name that the player action sender uses.
/// </summary>
public static class PacketType
{
    public const byte ReliableSequenced = (byte)RiptideServer.MessageType.Event;
}
