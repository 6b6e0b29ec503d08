/*
 * Message data pairing a connection id with a logistics config.
 */
using Shared.Models.Buildings;

namespace ObteRa.MessageModels.Logistics;

public class LogisticsUpdateConnectionMessage
{
    public Guid ConnectionId;
    public BuildingLogisticsConfig Config;
}
