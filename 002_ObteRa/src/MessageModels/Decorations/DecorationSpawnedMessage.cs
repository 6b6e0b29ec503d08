/*
 * Announces a spawned decoration with its entity model, its instance data and an optional
 * construction site id.
 */
using ObteRa.Entities;
using ObteRa.Models.Decorations;

namespace ObteRa.MessageModels.Decorations;

public class DecorationSpawnedMessage
{
    public required ServerEntityModel ServerEntityModel;
    public required DecorationInstanceModel DecorationInstance;
    public Guid? ConstructionSiteId;
}
