/*
 * Carries one required ordinance id string, with the same shape as ApplyOrdinanceMessage.
 */
namespace ObteRa.MessageModels.Gods;

public class RequestApplyOrdinanceMessage
{
	public required string OrdinanceId;
}
