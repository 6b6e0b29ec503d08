/*
 * Batch of citizen overview updates for one town, keyed by citizen id.
 */
using ObteRa.MessageModels.Towns;

namespace ObteRa.MessageModels.Citizens;

public class CitizenAssignmentsChangeForTownMessage
{
    public required Guid TownId;
    public required Dictionary<Guid, CitizenTownOverviewData> CitizenUpdates;
}
