/*
 * Wraps a dungeon location, and a discovery variant that adds the id of the discovering player,
 * which may be absent.
 */
using ObteRa.Models.Dungeons;

namespace ObteRa.MessageModels.Dungeons;

public class DungeonLocationMessage
{
    public required DungeonLocationModel Location;
}

public class DiscoverDungeonLocationMessage
{
    public required DungeonLocationModel Location;
    public int? DiscoveringPlayerId;
}
