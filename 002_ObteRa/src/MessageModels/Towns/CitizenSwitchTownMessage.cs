/*
 * Moves a citizen, by id, from a source town to a target town.
 */
namespace ObteRa.MessageModels.Towns;

public class CitizenSwitchTownMessage
{
    public Guid CitizenId;
    public Guid TownSourceId;
    public Guid TownTargetId;
}
