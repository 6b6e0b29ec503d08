/*
 * Carries one required blessing id string.
 */
namespace ObteRa.MessageModels.Gods;

public class RequestApplyBlessingMessage
{
	public required string BlessingId;
}
