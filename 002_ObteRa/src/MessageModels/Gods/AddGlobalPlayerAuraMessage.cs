/*
 * Carries one required aura id string.
 */
namespace ObteRa.MessageModels.Gods;

public class AddGlobalPlayerAuraMessage 
{
	public required string AuraId;
}
