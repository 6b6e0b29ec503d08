/*
 * Sends a request to expend an item instance to the server as a one-way message, with no reply
 * handling.
 */
using Calratec.GameModels.Controllers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Inventories;

namespace Calratec.GameModels.Services;

public static class ItemInstanceService
{
	public static void SendExpend(ExpendItemInstanceMessage msg)
	{
		NetworkManager.SendMessage(
			"item-instances-expend-item-instance",
			msg
		);
	}
}
