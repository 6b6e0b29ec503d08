/*
 * Lists unlocked ordinance ids as a required string array.
 */
namespace ObteRa.MessageModels.Gods;

public class UpdateUnlockedOrdinancesMessage
{
	public required string[] UnlockedOrdinanceIds;
}
