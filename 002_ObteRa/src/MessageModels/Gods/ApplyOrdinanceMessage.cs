/*
 * Carries one required ordinance id string.
 */
namespace ObteRa.MessageModels.Gods;

public class ApplyOrdinanceMessage
{
	public required string OrdinanceId;
}
