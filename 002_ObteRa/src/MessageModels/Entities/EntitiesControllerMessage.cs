/*
 * Pairs an entity id with an arbitrary payload object; both fields are required, so an object
 * initializer must set each one.
 */
namespace ObteRa.MessageModels.Entities;

public class EntitiesControllerMessage
{
	public required Guid EntityId;
	public required object Message;
}
