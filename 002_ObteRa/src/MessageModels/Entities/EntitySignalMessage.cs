/*
 * Carries an entity id and a one-byte signal value, both required at construction.
 */
namespace ObteRa.MessageModels.Entities;

public class EntitySignalMessage 
{
	public required Guid EntityId;
	public required byte Signal;
}
