/*
 * Batches overview updates for towns, with one listening-data entry per town.
 */
namespace ObteRa.MessageModels.Towns;

public class UpdateOverviewTowns
{
    public List<TownOverviewListeningData> Updates = new();
}
