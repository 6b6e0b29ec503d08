namespace ObteRa.Models;

public enum ChatMessageType
{
    /// <summary>
    /// Developer kinds sit beside the player-facing chat kinds.
    /// </summary>
    Normal,
    WorldEvent,
    DeveloperError,
    BadWorldEvent,
    DeveloperInfo,

    // The same kinds under the names that the client uses.
    Default = Normal,
    Basic = Normal,
    Info = Normal,
    Note = Normal,
    Announcement = WorldEvent,
    System = WorldEvent,
    Global = WorldEvent,
    Town = WorldEvent,
    AfterEvent = WorldEvent,
    Error = BadWorldEvent,
    Admin = DeveloperError,
    Discord = DeveloperInfo,
    Log = DeveloperInfo,
}
