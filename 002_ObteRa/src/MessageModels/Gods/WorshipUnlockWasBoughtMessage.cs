/*
 * Reports a required worship unlock id together with the resulting worship currency amount.
 */
namespace ObteRa.MessageModels.Gods;

public class WorshipUnlockWasBoughtMessage
{
	public required string WorshipUnlockId;
	public int NewWorshipCurrencyAmount;
}
