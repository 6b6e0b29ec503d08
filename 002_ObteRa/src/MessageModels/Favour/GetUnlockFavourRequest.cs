/*
 * Carries one required favour id string.
 */
namespace ObteRa.MessageModels.Favour;

public class GetUnlockFavourRequest
{
	public required string FavourId;

}
