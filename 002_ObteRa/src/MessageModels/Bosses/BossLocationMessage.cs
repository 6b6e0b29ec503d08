/*
 * Message wrapper carrying a single boss location model.
 */
using ObteRa.Models.Boss;

namespace ObteRa.MessageModels.Bosses;

public class BossLocationMessage
{
    public BossLocationModel Location;
}
