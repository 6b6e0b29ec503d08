/*
 * Request that names one town by Guid, to fetch it and keep listening to it.
 */
namespace ObteRa.MessageModels.Towns;

public class GetAndListenToTownRequest
{
    public Guid TownGuid;
}
