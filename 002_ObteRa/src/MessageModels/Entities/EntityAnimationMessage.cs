/*
 * Carries an entity id and a one-byte animation value; both must be set when the message is
 * constructed.
 */
namespace ObteRa.MessageModels.Entities;

public class EntityAnimationMessage
{
	public required Guid EntityId;
	public required byte Animation;
}
