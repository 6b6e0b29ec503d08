/*
 * Message data: a boss location, the discovering player's number and whether an object revealed
 * it.
 */
using ObteRa.Models.Boss;

namespace ObteRa.MessageModels.Bosses;

public class DiscoverBossLocationMessage
{
    public BossLocationModel Location;
    public int DiscoveringPlayer;
    public bool DiscoveredThroughObject;
}
