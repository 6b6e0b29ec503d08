namespace ObteRa.MessageModels.Towns;

/// <summary>
/// The citizens of a town whose overview changed; a null entry means the citizen left the town.
/// </summary>
public class TownOverviewListeningData
{
    public Guid TownId;
    public Dictionary<Guid, CitizenTownOverviewData?> CitizenUpdates = new();
}
