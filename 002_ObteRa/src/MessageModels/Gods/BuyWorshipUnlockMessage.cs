/*
 * Carries one required worship unlock id string.
 */
namespace ObteRa.MessageModels.Gods;

public class BuyWorshipUnlockMessage
{
	public required string WorshipUnlockId;
}
