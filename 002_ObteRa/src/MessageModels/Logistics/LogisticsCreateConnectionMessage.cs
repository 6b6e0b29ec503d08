/*
 * Message data naming source and destination ids, with a logistics config.
 */
using Shared.Models.Buildings;

namespace ObteRa.MessageModels.Logistics;

public class LogisticsCreateConnectionMessage
{
    public Guid SourceId;
    public Guid DestinationId;
    public BuildingLogisticsConfig Config;
}
