/*
 * Bundles two required arrays, one of EntityInfoMessage2 and one of ImmovableEntityInfoMessage2,
 * so both kinds travel in a single message.
 */
namespace ObteRa.MessageModels.Entities;

public class EntitiesInfoMessage2
{
	public required EntityInfoMessage2[] EntityInfo;
	public required ImmovableEntityInfoMessage2[] ImmovableEntityInfo;
}
