/*
 * Identifies an interaction target by a world id and an entity id; neither field is required.
 */
namespace ObteRa.MessageModels.Entities;

public class EntityInteractMessage
{
	public Guid InteractedWorldId;
	public Guid InteractedEntityId;
}
