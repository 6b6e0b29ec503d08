/*
 * Couples a citizen's overview data with the id of the town it belongs to.
 */
using ObteRa.Data.Citizens;

namespace ObteRa.MessageModels.Citizens;

public class CreateOverviewCitizenForTownMessage
{
    public required CitizenOverviewData CitizenOverviewData;
    public required Guid TownId;
}
