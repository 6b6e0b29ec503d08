/*
 * Has the same shape as GetUnlockFavourResponse: a character id, required (groupId, level) updates
 * and the required new favour point count.
 */
namespace ObteRa.MessageModels.Favour;

public class UpdateFavourMessage
{
	public Guid CharacterId;
	public required (string groupId, int level)[] UpdatedFavours;
	public required int NewCurrentFavourPoints;
}
