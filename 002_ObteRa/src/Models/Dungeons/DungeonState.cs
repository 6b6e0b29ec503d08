using MessagePack;

namespace ObteRa.Models.Dungeons;

public enum DungeonState : byte
{
    /// <summary>
    /// Backed by byte; note that Cleared comes before Entered in value order.
    /// </summary>
    Undiscovered,
    /// <summary>
    /// For now dungeons get enter ports from the start if available, so they get discovered when we issue availability signals
    /// </summary>
    Discovered,
    Cleared,
    Entered,
}
