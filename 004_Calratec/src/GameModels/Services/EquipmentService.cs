/*
 * Sends weapon switch requests to the server as one-way messages with no response handling.
 */
using Calratec.Multiplayer.Network;
using ObteRa.MessageModels.Equipment;

namespace Calratec.GameModels.Services;

public static class EquipmentService
{
	public static void Send_SwitchWeapons(SwitchWeaponsMessage msg)
	{
		NetworkManager.SendMessage("equipment-switch-weapons", msg);
	}
}
