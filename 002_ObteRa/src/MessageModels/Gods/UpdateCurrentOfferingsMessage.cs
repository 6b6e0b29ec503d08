/*
 * Maps string keys to integer offering counts in a required dictionary.
 */
namespace ObteRa.MessageModels.Gods;

public class UpdateCurrentOfferingsMessage
{
	public required Dictionary<string, int> Offerings;
}
