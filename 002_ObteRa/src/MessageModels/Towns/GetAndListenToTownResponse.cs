/*
 * Response that carries the town's TownOverviewListeningData.
 */
namespace ObteRa.MessageModels.Towns;

public class GetAndListenToTownResponse
{
    public TownOverviewListeningData Town;
}
