/*
 * Wraps an array of EntityInfoMessage records; the required modifier makes callers supply the
 * array, which may still be empty.
 */
namespace ObteRa.MessageModels.Entities;

public class EntitiesInfoMessage
{
	public required EntityInfoMessage[] EntityInformations;
}
