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
}
