using Shared.Models;

namespace ObteRa.MessageModels;

/// <summary>
/// A world flag got a new value.
/// </summary>
public class WorldFlagChangedMessage
{
    public string WorldFlagName = string.Empty;
    public WorldFlag WorldFlagValue;
}
