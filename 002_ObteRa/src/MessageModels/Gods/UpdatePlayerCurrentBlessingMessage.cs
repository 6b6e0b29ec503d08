/*
 * Pairs a required player character id with a required blessing id.
 */
namespace ObteRa.MessageModels.Gods;

public class UpdatePlayerCurrentBlessingMessage
{
	public required Guid PlayerCharacterId;
	public required string BlessingId;
}
