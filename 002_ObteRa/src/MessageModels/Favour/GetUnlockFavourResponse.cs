/*
 * Holds a character id, a required array of (groupId, level) favour updates and the required new
 * current favour point total.
 */
namespace ObteRa.MessageModels.Favour;

public class GetUnlockFavourResponse
{
	public Guid CharacterId;
	public required (string groupId, int level)[] UpdatedFavours;
	public required int NewCurrentFavourPoints;
}
