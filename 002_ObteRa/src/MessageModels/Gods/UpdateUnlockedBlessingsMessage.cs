/*
 * Lists unlocked blessing ids as a required string array.
 */
namespace ObteRa.MessageModels.Gods;

public class UpdateUnlockedBlessingsMessage
{
	public required string[] UnlockedBlessingIds;
}
