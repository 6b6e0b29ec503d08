/*
 * Carries a single required integer player id.
 */
namespace ObteRa.MessageModels.Equipment;

public class PlayerSwitchedWeaponsMessage
{
	public required int PlayerId;
}
