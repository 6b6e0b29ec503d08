/*
 * Carries a single citizen id; the field is not marked required.
 */
namespace ObteRa.MessageModels.Gods;

public class SacrificeCitizenMessage
{
	public Guid CitizenId;
}
