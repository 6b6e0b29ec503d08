/*
 * Entity spawned from a construction, with an optional site id, the construction id and the
 * placement sound id.
 */
using ObteRa.Entities;

namespace ObteRa.MessageModels.Constructions;

public class ConstructionSpawnEntityMessage
{
    public required ServerEntityModel Model;
    public Guid? ConstructionSiteId;
    public required string ConstructionId;
    public required string PlacementSoundId;
}
