/*
 * Sends a shield block message to the network as a one-way SendMessage call.
 */
using Calratec.Multiplayer.Network;
using ObteRa.ServerServices;

namespace Calratec.GameModels.Services;

public static class CombatService
{
	public static void SendShieldBlock(ShieldBlockMessage message)
	{
		NetworkManager.SendMessage("shield-block", message);
	}
}
