/*
 * Pairs a required player character id with a required favour id.
 */
namespace ObteRa.MessageModels.Favour;

public class UnlockFavourMessage
{
	public required Guid PlayerCharacterId;
	public required string FavourId;
}
